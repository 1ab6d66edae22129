using UnityEngine;
using Unity.Services.Analytics;
using Unity.Services.Core;

/// <summary>
/// This shows how to initialize Analytics for the default environment.
/// </summary>
public class InitWithDefault : MonoBehaviour
{
    private async void Start()
    {
        try
        {
            await UnityServices.InitializeAsync();
            await AnalyticsService.Instance.CheckForRequiredConsents();
        }
        catch (ConsentCheckException e)
        {
            // Something went wrong when checking the GeoIP, check the e.Reason and handle appropriately.
        }
    }
}
