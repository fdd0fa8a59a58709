using System;
using System.Xml.Serialization;

namespace PriveLio {
	/// <summary>A product of the shop catalogue: buying it gives count of the wallet item `item`.</summary>
	[Serializable, XmlType("product")]
	public class ShopItem {
		[XmlAttribute] public string id;
		[XmlAttribute] public string item;
		[XmlAttribute] public int count;
		[XmlAttribute] public bool consumable;
	}
}
