// Stand-in state for the Steamworks stand-in (no Steamworks type): owned items that only a test sets, through Player.SetSteamOwned.
using System.Collections.Generic;

namespace Steamworks
{
    internal static class SteamStandIn
    {
        private static readonly List<SteamItemDef_t> owned = new List<SteamItemDef_t>();
        private static readonly Dictionary<int, List<SteamItemDetails_t>> results = new Dictionary<int, List<SteamItemDetails_t>>();
        private static readonly Dictionary<ulong, object> answers = new Dictionary<ulong, object>();
        private static ulong lastId;

        static SteamStandIn()
        {
            UnityEngine.Player.ResetHooks += Reset;
        }

        /// <summary>The user owns these item definitions: the inventory lists them and buying them succeeds.</summary>
        internal static void SetOwned(params int[] itemDefs)
        {
            foreach (int def in itemDefs)
            {
                var item = new SteamItemDef_t(def);
                if (!owned.Contains(item))
                {
                    owned.Add(item);
                }
            }
        }

        /// <summary>Back to unpaid: no owned items, no open results or calls.</summary>
        internal static void Reset()
        {
            owned.Clear();
            results.Clear();
            answers.Clear();
        }

        internal static bool IsOwned(SteamItemDef_t def)
        {
            return owned.Contains(def);
        }

        internal static ulong NextId()
        {
            return ++lastId;
        }

        internal static SteamInventoryResult_t NewResult()
        {
            var items = new List<SteamItemDetails_t>();
            foreach (var def in owned)
            {
                items.Add(new SteamItemDetails_t
                {
                    m_itemId = new SteamItemInstanceID_t(1000 + (ulong)def.m_SteamItemDef),
                    m_iDefinition = def,
                    m_unQuantity = 1
                });
            }
            int handle = (int)NextId();
            results[handle] = items;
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
