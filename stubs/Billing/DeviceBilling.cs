// Stand-in for the device's in-app billing (the store app): it answers unpaid, so a purchase fails
// and a restore finds nothing; only a test's own AnswerPaid(true) makes purchases go through.
using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Store;

public class DeviceBilling : IBillingMethod {
	static bool paid;
	static readonly List<string> bought = new List<string>();

	// Tests only. Answering unpaid again also forgets what was bought.
	public static void AnswerPaid(bool paid) {
		DeviceBilling.paid = paid;
		if (!paid) bought.Clear();
	}

	public void Initialize(Action<string> callback) {
		callback(null);
	}

	public void Dispose() { }

	public void Purchase(string productIdentifier, bool consumable, Action<string> callback) {
		Debug.Log("[billing] purchase " + productIdentifier + (paid ? ": paid" : ": unpaid"));
		if (!paid) {
			callback("The purchase was not paid.");
			return;
		}
		if (!consumable && !bought.Contains(productIdentifier)) bought.Add(productIdentifier);
		callback(null);
	}

	// The non-consumables bought (none while unpaid).
	public void RestoreAllTransactions(Action<string[]> callback) {
		callback(bought.ToArray());
	}

	public void OpenStore() {
		Debug.Log("[billing] open store");
	}

	public void SearchStore(string keyword) {
		Debug.Log("[billing] search store: " + keyword);
	}
}
