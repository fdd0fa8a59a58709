using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace PriveLio.Store {
	/// <summary>The shop catalogue, read from Resources/shop.xml.</summary>
	public static class UncleBill {
		static List<ShopItem> items;

		static List<ShopItem> Items {
			get {
				if (items == null) {
					var serializer = new XmlSerializer(typeof(List<ShopItem>), new XmlRootAttribute("shop"));
					string xml = ((TextAsset)Resources.Load("shop", typeof(TextAsset))).text;
					items = (List<ShopItem>)serializer.Deserialize(new StringReader(xml));
				}
				return items;
			}
		}

		/// <summary>The product of that id, or null when the shop has none.</summary>
		public static ShopItem GetShopItemByID(string id) {
			return Items.Find((item) => item.id == id);
		}

		/// <summary>True when the wallet holds what a non-consumable product gives (a paid player).</summary>
		public static bool IsRich {
			get { return Items.Exists((item) => !item.consumable && Wallet.GetItemCount(item.item) > 0); }
		}
	}
}
