// Stand-in for Steamworks.NET's SteamInventory: answers unpaid (no items) and a purchase fails, unless a test set owned items through Player.SetSteamOwned.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamInventory
    {
        /// <summary>The result is ready at once and holds the owned items (none unless a test set some).</summary>
        public static bool GetAllItems(out SteamInventoryResult_t pResultHandle)
        {
            pResultHandle = SteamStandIn.NewResult();
            return true;
        }

        /// <summary>A null array only gives the count; otherwise fills up to the array's length.</summary>
        public static bool GetResultItems(SteamInventoryResult_t resultHandle, SteamItemDetails_t[] pOutItemsArray, ref uint punOutItemsArraySize)
        {
            List<SteamItemDetails_t> items = SteamStandIn.ResultItems(resultHandle);
            if (items == null)
            {
                return false;
            }
            if (pOutItemsArray == null)
            {
                punOutItemsArraySize = (uint)items.Count;
                return true;
            }
            int count = System.Math.Min(System.Math.Min(items.Count, pOutItemsArray.Length), (int)punOutItemsArraySize);
            for (int i = 0; i < count; i++)
            {
                pOutItemsArray[i] = items[i];
            }
            punOutItemsArraySize = (uint)count;
            return true;
        }

        public static void DestroyResult(SteamInventoryResult_t resultHandle)
        {
            SteamStandIn.DestroyResult(resultHandle);
        }

        public static SteamAPICall_t RequestPrices()
        {
            return SteamStandIn.NewCall(new SteamInventoryRequestPricesResult_t
            {
                m_result = EResult.k_EResultOK,
                m_rgchCurrency = "USD"
            });
        }

        /// <summary>Fails unless every item asked for was set owned by a test.</summary>
        public static SteamAPICall_t StartPurchase(SteamItemDef_t[] pArrayItemDefs, uint[] punArrayQuantity, uint unArrayLength)
        {
            bool paid = pArrayItemDefs != null && unArrayLength > 0;
            for (int i = 0; paid && i < unArrayLength; i++)
            {
                paid = i < pArrayItemDefs.Length && SteamStandIn.IsOwned(pArrayItemDefs[i]);
            }
            var result = new SteamInventoryStartPurchaseResult_t { m_result = paid ? EResult.k_EResultOK : EResult.k_EResultFail };
            if (paid)
            {
                result.m_ulOrderID = SteamStandIn.NextId();
                result.m_ulTransID = SteamStandIn.NextId();
            }
            return SteamStandIn.NewCall(result);
        }
    }
}
