// Stand-in for Unity Analytics (Unity.Services.Analytics): each call is written to the log; no consent is required.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Analytics
{
    /// <summary>
    /// AnalyticsService.Instance is a fixed object whose CheckForRequiredConsents only logs and
    /// returns an empty list, unlike Unity's, which asks the service and can throw
    /// ConsentCheckException.
    /// </summary>
    public interface IAnalyticsService
    {
        Task<List<string>> CheckForRequiredConsents();
    }

    public static class AnalyticsService
    {
        private static readonly IAnalyticsService instance = new StandInAnalyticsService();

        public static IAnalyticsService Instance
        {
            get { return instance; }
        }
    }

    public enum ConsentCheckExceptionReason
    {
        Unknown,
        DeserializationIssue,
        NoInternetConnection,
        InvalidConsentFlow,
        ConsentFlowNotKnown
    }

    public class ConsentCheckException : Exception
    {
        public ConsentCheckException(ConsentCheckExceptionReason reason, string message, Exception inner = null)
            : base(message, inner)
        {
            Reason = reason;
        }

        public ConsentCheckExceptionReason Reason { get; private set; }
    }

    internal sealed class StandInAnalyticsService : IAnalyticsService
    {
        /// <summary>Returns a completed task with no required consents.</summary>
        public Task<List<string>> CheckForRequiredConsents()
        {
            Debug.Log("[analytics] AnalyticsService.CheckForRequiredConsents");
            return Task.FromResult(new List<string>());
        }
    }
}
