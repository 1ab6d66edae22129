using UnityEngine;
using Unity.Services.Analytics;
using Unity.Services.Core;
using Unity.Services.Core.Environments;

/// <summary>
/// This shows how to initialize Analytics for a specific environment.
/// </summary>
class InitWithEnvironment : MonoBehaviour
{
    async void Awake()
    {
        // Selects the "dev" environment instead of the default one for Services data.
        var options = new InitializationOptions().SetEnvironmentName("dev");
        await UnityServices.InitializeAsync(options);
    }
}
