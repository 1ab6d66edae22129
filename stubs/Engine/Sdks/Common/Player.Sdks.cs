// Stand-in-only controls for the store stand-in (Unity IAP): only a test's own call sets a paid state; Player.Reset clears it.
using UnityEngine.Purchasing;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>Buying this product (general or store-specific id) goes through, with this receipt.</summary>
        public static void SetStorePaid(string productId, string receipt)
        {
            PurchasingStandIn.SetPaid(productId, receipt);
        }
    }
}
