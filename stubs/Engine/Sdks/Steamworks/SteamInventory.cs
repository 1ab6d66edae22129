// Stand-in for Steamworks.NET's SteamInventory: answers unpaid (no items) and a purchase fails.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamInventory
    {
        /// <summary>The result is ready at once and holds no items.</summary>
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

        /// <summary>Fails: nothing is bought.</summary>
        public static SteamAPICall_t StartPurchase(SteamItemDef_t[] pArrayItemDefs, uint[] punArrayQuantity, uint unArrayLength)
        {
            return SteamStandIn.NewCall(new SteamInventoryStartPurchaseResult_t { m_result = EResult.k_EResultFail });
        }
    }
}
