// Stand-in state for the Steamworks stand-in (no Steamworks type): open inventory results (never holding items) and calls.
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// Result handles and call ids come from one shared counter. Each open result keeps an empty
    /// item list, and each call keeps its answer until TakeAnswer removes it. Player.ResetHooks
    /// clears both maps but not the counter, so ids are not reused after a reset.
    /// </summary>
    internal static class SteamStandIn
    {
        private static readonly Dictionary<int, List<SteamItemDetails_t>> results = new Dictionary<int, List<SteamItemDetails_t>>();
        private static readonly Dictionary<ulong, object> answers = new Dictionary<ulong, object>();
        private static ulong lastId;

        static SteamStandIn()
        {
            UnityEngine.Player.ResetHooks += Reset;
        }

        /// <summary>Back to no open results or calls.</summary>
        internal static void Reset()
        {
            results.Clear();
            answers.Clear();
        }

        internal static ulong NextId()
        {
            return ++lastId;
        }

        internal static SteamInventoryResult_t NewResult()
        {
            int handle = (int)NextId();
            results[handle] = new List<SteamItemDetails_t>();
            return new SteamInventoryResult_t(handle);
        }

        internal static List<SteamItemDetails_t> ResultItems(SteamInventoryResult_t handle)
        {
            List<SteamItemDetails_t> items;
            return results.TryGetValue(handle.m_SteamInventoryResult, out items) ? items : null;
        }

        internal static void DestroyResult(SteamInventoryResult_t handle)
        {
            results.Remove(handle.m_SteamInventoryResult);
        }

        internal static SteamAPICall_t NewCall(object answer)
        {
            var call = new SteamAPICall_t(NextId());
            answers[call.m_SteamAPICall] = answer;
            return call;
        }

        internal static object TakeAnswer(SteamAPICall_t call)
        {
            object answer;
            if (answers.TryGetValue(call.m_SteamAPICall, out answer))
            {
                answers.Remove(call.m_SteamAPICall);
            }
            return answer;
        }
    }
}
