// Stand-in for Unity Gaming Services core (Unity.Services.Core): initialisation completes at once and is written to the log.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Core
{
    /// <summary>
    /// InitializeAsync logs its options and sets State to Initialized at once, never passing
    /// through Initializing as Unity's does. Player.ResetHooks puts State back to Uninitialized.
    /// </summary>
    public enum ServicesInitializationState
    {
        Uninitialized,
        Initializing,
        Initialized
    }

    public class InitializationOptions
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public InitializationOptions SetOption(string key, object value)
        {
            values[key] = value;
            return this;
        }
    }

    public static class UnityServices
    {
        static UnityServices()
        {
            Player.ResetHooks += () => State = ServicesInitializationState.Uninitialized;
        }

        public static ServicesInitializationState State { get; private set; }

        public static Task InitializeAsync()
        {
            return InitializeAsync(new InitializationOptions());
        }

        /// <summary>Returns a completed task.</summary>
        public static Task InitializeAsync(InitializationOptions options)
        {
            string text = "[analytics] UnityServices.InitializeAsync";
            foreach (var pair in options.values)
            {
                text += " " + pair.Key + "=" + pair.Value;
            }
            Debug.Log(text);
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
        {
            return self.SetOption("com.unity.services.core.environment-name", environmentName);
        }
    }
}
