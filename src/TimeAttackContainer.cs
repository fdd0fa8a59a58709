/*
 * Loads a package's time attack tables from Resources and its saved best counts from
 * persistentDataPath, then attaches each table entry to the record at the same index. If the main
 * record file fails to read, the .bak copy is used instead. Save writes the records back under the
 * fileName that Load stored, and keeps the previous file as the backup.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("tables")]
public class TimeAttackTables
{
	[XmlArray("table"), XmlArrayItem("item")]
	public List<Data.TimeAttack> list { get; set; }

	public TimeAttackTables()
	{
		list = new List<Data.TimeAttack>();
	}
}
[XmlRootAttribute("item")]
public class TimeAttackRecord
{
	// best number of puzzles cleared in time; -1 when never played
	[XmlAttribute("count")]
	public int count { get; set; }

	public TimeAttackRecord()
	{
		count = -1;
	}
}
[XmlRootAttribute("records")]
public class TimeAttackRecords
{
	[XmlArray("record"), XmlArrayItem("item")]
	public List<TimeAttackRecord> list { get; set; }

	public TimeAttackRecords()
	{
		list = new List<TimeAttackRecord>();
	}
}

/// <summary>
/// The time attacks of a trial package: tables from Resources (fileName_tables), records under
/// persistentDataPath (fileName_records.xml), matched by position.
/// </summary>
public class TimeAttackContainer
{
	public TimeAttackTables tables = new TimeAttackTables();
	public TimeAttackRecords records = new TimeAttackRecords();

	public string fileName = string.Empty;

	public void Load( string fileName )
	{
		this.fileName = fileName;

		tables = TableRecord.LoadTable<TimeAttackTables>(fileName+"_tables");

		string path = Application.persistentDataPath+"//"+fileName+"_records.xml";
		records = TableRecord.LoadRecord<TimeAttackRecords>(path,true,true,true);
		// Only a failed read turns to the backup. A missing main file leaves lastException false
		// and gives a fresh, empty list.
		if( TableRecord.lastException == true )
		{
			records = TableRecord.LoadRecord<TimeAttackRecords>(path,true,true,false);
		}
		for( int i = 0; i < tables.list.Count; i++ )
		{
			// Adds records until every table entry has one. With 3 tables and 1 saved record, two
			// new records with count -1 are added. Records beyond the table count are kept and
			// saved again.
			if( i >= records.list.Count ) { records.list.Add(new TimeAttackRecord()); }
			tables.list[i].record = records.list[i];
			tables.list[i].container = this;
		}
	}

	public void Save()
	{
		string path = Application.persistentDataPath+"//"+fileName+"_records.xml";
		TableRecord.SaveRecord<TimeAttackRecords>(path,records,true,true,true);
	}
}
