using System;
using UnityEngine;
using PriveLio;
using PriveLio.Store;

/// <summary>
/// Buys and restores through the device's billing; the wallet gets a product's items only when
/// billing answers paid.
/// </summary>
public static class StoreService {
	static IBillingMethod billing;

	static IBillingMethod Billing {
		get {
			if (billing == null) {
				billing = new DeviceBilling();
				billing.Initialize((string error) => {
					if (error != null) Debug.LogError("Billing: " + error);
				});
			}
			return billing;
		}
	}

	public static void ProcessBuyItem(ShopItem item, Action<bool> callback) {
		if (item == null) {
			Debug.LogError("Store: no such product");
			callback(false);
			return;
		}
		Billing.Purchase(item.id, item.consumable, (string error) => {
			if (error != null) {
				Debug.Log("Purchase " + item.id + " failed: " + error);
			} else {
				Wallet.Gain(item.item, item.count);
			}
			callback(error == null);
		});
	}

	/// <summary>
	/// Gives again the non-consumable products that billing reports bought and the wallet lacks. A
	/// restore that finds nothing has still succeeded.
	/// </summary>
	public static void ProcessRestoreAllPurchases(Action<bool> callback) {
		Billing.RestoreAllTransactions((string[] productIds) => {
			if (productIds == null) {
				callback(false);
				return;
			}
			foreach (string id in productIds) {
				ShopItem item = UncleBill.GetShopItemByID(id);
				if (item != null && !item.consumable && Wallet.GetItemCount(item.item) <= 0) {
					Wallet.Gain(item.item, item.count);
				}
			}
			callback(true);
		});
	}
}
