using System.Xml.Serialization;

namespace Data
{
	/// <summary>
	/// A time attack of a trial package (an item of TimeAttackTables) with its record.
	/// </summary>
	[XmlRoot("item")]
	public class TimeAttack
	{
		// seconds
		[XmlAttribute("time")]
		public float time { get; set; }

		[XmlIgnore]
		public TimeAttackRecord record;
		[XmlIgnore]
		public TimeAttackContainer container;

		public void SaveContext()
		{
			container.Save();
		}
	}
}
