/*
 * At Start, and only if SteamManager reports Steam initialized, registers a call result for Steam
 * app-dependency results and logs each result that arrives. PurchaseItem only checks
 * initialization. An I/O failure or any result code other than OK is logged as a failed purchase.
 */
using UnityEngine;

public class SteamPurchaseManager : MonoBehaviour
{
    private Steamworks.CallResult<Steamworks.AddAppDependencyResult_t> m_SteamPurchaseResult;

    void Start()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        // Create a callback for purchases
        m_SteamPurchaseResult = Steamworks.CallResult<Steamworks.AddAppDependencyResult_t>.Create(OnSteamPurchaseResult);
    }

    // Call this method when the user clicks the purchase button
    public void PurchaseItem(Steamworks.AppId_t itemAppID)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
    }

    void OnSteamPurchaseResult(Steamworks.AddAppDependencyResult_t result, bool bIOFailure)
    {
        if (bIOFailure || result.m_eResult != Steamworks.EResult.k_EResultOK)
        {
            Debug.Log("Purchase failed. Error: " + result.m_eResult.ToString());
            return;
        }

        Debug.Log("Purchase successful!");
    }
}
