/*
 * Reads the user's Steam inventory four seconds after start and logs how many item entries it
 * holds. Start registers the call result before LoadUserInventory runs. If GetAllItems returns
 * true, its handle goes straight to OnInventoryResultReady; otherwise the call result is set with
 * a RequestPrices call.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using System.Collections;

public class InventoryManager : MonoBehaviour
{
	private CallResult<SteamInventoryResultReady_t> _inventoryResultReady;
   	private IEnumerator Start()
	{
		yield return new WaitForSeconds(4);
		_inventoryResultReady =
			CallResult<SteamInventoryResultReady_t>.Create(OnInventoryResultReady);
		LoadUserInventory();
	}
	public void LoadUserInventory()
	{
		SteamInventoryResult_t result;
		if (SteamInventory.GetAllItems(out result))
		{
			OnInventoryResultReady(new SteamInventoryResultReady_t
			{
				m_handle = result,
				m_result = EResult.k_EResultOK
			}, false);
		}
		else
		{
			SteamAPICall_t inventoryRequest = SteamInventory.RequestPrices();

			_inventoryResultReady.Set(inventoryRequest);
		}
	}

	// Triggered when the request to get the user inventory has finished
	private void OnInventoryResultReady(SteamInventoryResultReady_t result, bool bIOFailure)
	{
		if (result.m_handle == SteamInventoryResult_t.Invalid || result.m_result != EResult.k_EResultOK)
		{
			Debug.LogError("Failed to load inventory");
			return;
		}

		List<SteamItemDetails_t> items = new List<SteamItemDetails_t>();

		// Get the number of unique items in the user's inventory
		uint itemCount = 0;
		// Two passes: a null array first returns only the count, then an array of that size is
		// filled, with itemCount updated to the number written.
		SteamInventory.GetResultItems(result.m_handle, null, ref itemCount);

		// Fetch those items
		SteamItemDetails_t[] itemDetails = new SteamItemDetails_t[itemCount];
		SteamInventory.GetResultItems(result.m_handle, itemDetails, ref itemCount);

		for (int i = 0; i < itemCount; ++i)
		{
			items.Add(itemDetails[i]);
		}

		Debug.Log($"item count: {items.Count}");


		// Frees the Steam result handle once its items have been copied.
		SteamInventory.DestroyResult(result.m_handle);
	}
}
