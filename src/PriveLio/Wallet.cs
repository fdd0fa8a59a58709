/*
 * Loads the item list the first time inventory is used and keeps it in memory. It comes from the
 * saved wallet.xml when that file exists and from the Resources copy otherwise. Gain and Use find
 * an item by id and pass a signed change to Change, which updates the count, rewrites the whole
 * file and then notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace PriveLio {
	public delegate void ItemChanged(InventoryItem item, int offset);

	/// <summary>
	/// The player's items, saved as wallet.xml under persistentDataPath. A first start begins with the
	/// items of Resources/wallet.xml. Every change raises itemChangedCallback and is saved.
	/// </summary>
	public static class Wallet {
		public static OnChangeCount coinCallback;
		public static ItemChanged itemChangedCallback;

		static List<InventoryItem> items;
		/// <summary>
		/// A single serializer both reads and writes, so the saved file keeps the bundled format: a
		/// wallet root holding item elements.
		/// </summary>
		static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<InventoryItem>), new XmlRootAttribute("wallet"));

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "wallet.xml"); } }

		public static List<InventoryItem> inventory {
			get {
				if (items == null) {
					string xml = File.Exists(FilePath) ? File.ReadAllText(FilePath) : ((TextAsset)Resources.Load("wallet", typeof(TextAsset))).text;
					items = (List<InventoryItem>)serializer.Deserialize(new StringReader(xml));
				}
				return items;
			}
		}

		/// <summary>The number of coins held.</summary>
		public static int balance { get { return GetItemCount("Coin"); } }

		public static InventoryItem Get(string id) {
			return inventory.Find((item) => item.id == id);
		}

		public static int GetItemCount(string id) {
			InventoryItem item = Get(id);
			return item == null ? 0 : item.count;
		}

		public static void Gain(string id, int count) {
			InventoryItem item = Get(id);
			// An unknown id is added with count 0 before the change. Gain("Coin", 5) on a wallet
			// without coins leaves a Coin item of 5.
			if (item == null) {
				item = new InventoryItem();
				item.id = id;
				inventory.Add(item);
			}
			Change(item, count);
		}

		/// <summary>Takes count items; more than are held are not taken.</summary>
		public static void Use(string id, int count) {
			InventoryItem item = Get(id);
			// A request larger than the count held changes nothing: holding 3 and using 5 only
			// logs a warning.
			if (item == null || item.count < count) {
				Debug.LogWarning("Wallet: not enough " + id);
				return;
			}
			Change(item, -count);
		}

		public static void Save() {
			using (var writer = new StreamWriter(FilePath)) {
				serializer.Serialize(writer, inventory);
			}
		}

		static void Change(InventoryItem item, int offset) {
			item.count += offset;
			Save();
			if (itemChangedCallback != null) itemChangedCallback(item, offset);
			// coinCallback gets only the offset, after the save and after the general callback.
			if (item.id == "Coin" && coinCallback != null) coinCallback(offset);
		}
	}
}
