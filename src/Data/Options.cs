/*
 * Loads the player's option flags from an XML file under the persistent data path when
 * constructed, and writes them back on SaveContext; Record fixes the root and attribute names used
 * in that file.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Data
{
	/// <summary>
	/// The player's options and first-visit flags, saved as options_records.xml under persistentDataPath.
	/// </summary>
	public class Options
	{
		[XmlRoot("options")]
		public class Record
		{
			[XmlAttribute("isFirstLaunch")]
			public bool isFirstLaunch = true;
			[XmlAttribute("isFirstPackage")]
			public bool isFirstPackage = true;
			[XmlAttribute("isFirstTimeAttack")]
			public bool isFirstTimeAttack = true;
			[XmlAttribute("sfx")]
			public bool sfx = true;
			[XmlAttribute("label")]
			public bool label = false;
		}

		public Record record;

		static string path { get { return Application.persistentDataPath + "//options_records.xml"; } }

		public Options()
		{
			record = TableRecord.LoadRecord<Record>(path, true, true, true);
			if( TableRecord.lastException == true )
			{
				// When the first load sets TableRecord.lastException, the load is tried once more
				// with the last argument false, and that result is kept whatever it is.
				record = TableRecord.LoadRecord<Record>(path, true, true, false);
			}
		}

		public void SaveContext()
		{
			TableRecord.SaveRecord<Record>(path, record, true, true, true);
		}
	}
}
