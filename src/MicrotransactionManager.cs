/*
 * Sends Steam inventory price and purchase requests and logs an error when Steam reports a
 * failure. Both call results are created in Start, so RequestPrices and StartPurchase need Start
 * to have run first. Each reply arrives later through Steamworks callbacks, and a successful reply
 * is not acted on.
 */
using Steamworks;
using UnityEngine;

public class MicrotransactionManager : MonoBehaviour
{
    private CallResult<SteamInventoryRequestPricesResult_t> _requestPricesResult;
    private CallResult<SteamInventoryStartPurchaseResult_t> _startPurchaseResult;

    void Start()
    {
        _requestPricesResult = CallResult<SteamInventoryRequestPricesResult_t>.Create(OnRequestPricesResult);
        _startPurchaseResult = CallResult<SteamInventoryStartPurchaseResult_t>.Create(OnStartPurchaseResult);
    }

    public void RequestPrices()
    {
        SteamAPICall_t call = SteamInventory.RequestPrices();
        _requestPricesResult.Set(call);
    }

    private void OnRequestPricesResult(SteamInventoryRequestPricesResult_t result, bool bIOFailure)
    {
        if (result.m_result != EResult.k_EResultOK)
        {
            Debug.LogError("Failed to request prices");
        }
    }

    public void StartPurchase(SteamItemDef_t[] itemID)
    {
        uint[] itemQuantity = new uint[1];
        // The array length passed is 1, so only the first entry of itemID is sent.
        SteamAPICall_t purchaseRequest = SteamInventory.StartPurchase(itemID, itemQuantity, 1);
        _startPurchaseResult.Set(purchaseRequest);
    }

    private void OnStartPurchaseResult(SteamInventoryStartPurchaseResult_t result, bool bIOFailure)
    {
        if (result.m_result != EResult.k_EResultOK)
        {
            Debug.LogError("Failed to start purchase");
        }
    }
}
