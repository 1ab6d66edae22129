// Stand-in-only controls for the store stand-ins (Steam inventory, Unity IAP): only a test's own call sets a paid state; Player.Reset clears it.
using Steamworks;
using UnityEngine.Purchasing;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>The Steam user owns these item definitions: the inventory lists them and buying them succeeds.</summary>
        public static void SetSteamOwned(params int[] itemDefs)
        {
            SteamStandIn.SetOwned(itemDefs);
        }

        /// <summary>Buying this product (general or store-specific id) goes through, with this receipt.</summary>
        public static void SetStorePaid(string productId, string receipt)
        {
            PurchasingStandIn.SetPaid(productId, receipt);
        }
    }
}
