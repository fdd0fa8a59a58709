using System;
using System.Xml.Serialization;

namespace PriveLio {
	/// <summary>One kind of item the player holds, as kept in the wallet file.</summary>
	[Serializable, XmlType("item")]
	public class InventoryItem {
		[XmlAttribute] public string id;
		[XmlAttribute] public int count;
		[XmlAttribute] public bool consumable;
		[XmlAttribute("infinite")] public bool IsInfinite;
		[XmlAttribute] public string name;
		[XmlIgnore] public bool hidden;
	}
}
