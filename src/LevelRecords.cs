/*
 * Describes levels and packages as XML-serialised data in two parts: fixed tables loaded by name
 * through TableRecord, and player records kept under the persistent data path. PackageContainer
 * and LevelContainer each load their tables, then load their records, retrying once if TableRecord
 * flags an exception, and then normalise. Normalising rebuilds the record list in table order,
 * matching by name, creating records that are missing and dropping any that match no table. It
 * also fills a private name lookup. A PackageTable creates its LevelContainer on first access,
 * loading the level files named after the package and copying score totals into its linked
 * PackageRecord.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

[XmlRootAttribute("item")]
public class LevelTable
{
	/// <summary>
	/// Not serialised; LevelRecords.Normalize derives it from the table's position, and it becomes
	/// the key that links a LevelRecord to this table.
	/// </summary>
	[XmlIgnore]
	public string name;
	
	[XmlRootAttribute("flow")]
	public class Flow
	{
		[XmlAttribute("path")]
		public string path { get; set; }
	}
	
	[XmlAttribute("num")]
	public int num { get; set; }
	[XmlAttribute("width")]
	public int width { get; set; }
	[XmlAttribute("height")]
	public int height { get; set; }

	[XmlAttribute("path")]
	public string path { get; set; }

	[XmlAttribute("fillRate")]
	public float fillRate { get; set; }

	[XmlArray("flows"),XmlArrayItem("flow")]
	public List<Flow> list { get; set; }
	
	//constructor
	public LevelTable()
	{
		// XmlSerializer runs this constructor before applying attributes, so these values remain
		// for any attribute the XML leaves out.
		width = 5;
		height = 5;
		path = string.Empty;
		fillRate = 0.0f;
		list = new List<Flow>();
	}

	// special cells, each a point list "x,y x,y"
	[XmlAttribute("bridge")]
	public string bridge { get; set; }
	[XmlAttribute("block")]
	public string block { get; set; }
	[XmlAttribute("bend")]
	public string bend { get; set; }
	[XmlAttribute("cross")]
	public string cross { get; set; }
}
[XmlRootAttribute("item")]
public class LevelRecord
{
	public static Action<LevelContainer,LevelRecord> onChange;

	[XmlAttribute("name")]
	public string name { get; set; }
	[XmlAttribute("best")]
	public int best { get; set; }
	[XmlAttribute("locked")]
	public bool locked { get; set; }
	
	//refference
	[XmlIgnore]
	public LevelTable refer { get; set; }
	
	//constructor
	public LevelRecord()
	{
		name = string.Empty;
		best = 0;
		locked = true;
		refer = null;
	}
	
	//initialize
	public void Init()
	{
		// Resets progress to unplayed and locked; a later Normalize unlocks the level again only
		// if best is above zero.
		best = 0;
		locked = true;
	}

	//normalize refference data, like name
	public void Normalize()
	{
		// Needs refer to be set first, which LevelRecords.Normalize does; it only ever unlocks and
		// never relocks a level that has a score.
		name = refer.name;
		if( best > 0 ) { locked = false; }
	}
	
	//dump
	public void dump()
	{
	}
	
	/// <summary>
	/// True only when best lies between 1 and the table's flow count; with 3 flows, best 3 gives
	/// true, best 0 or best 4 gives false.
	/// </summary>
	public bool IsPerfect()
	{
		if( best == 0 )
		{
			return false;
		}
		if( best > refer.list.Count )
		{
			return false;
		}
		return true;
	}
}
[XmlRootAttribute("page")]
public class LevelPage
{
	[XmlAttribute("num")]
	public int num { get; set; }
	[XmlAttribute("title")]
	public string title { get; set; }
	[XmlAttribute("comment")]
	public string comment { get; set; }
	
	public LevelPage()
	{
		num = 0;
		title = string.Empty;
		comment = string.Empty;
	}
}
[XmlRootAttribute("tables")]
public class LevelTables
{
	//list
	[XmlArrayItem("page"), XmlArray("page")]
	public List<LevelPage> page { get; set; }

	[XmlArrayItem("item"), XmlArray("table")]
	public List<LevelTable> list { get; set; }
	
	//constructor
	public LevelTables()
	{
		page = new List<LevelPage>();
		list = new List<LevelTable>();
	}
	
	//normalize
	public void Normalize( )
	{
		 // Overwrites any num read from XML with the list position, so numbering always runs 0, 1,
		 // 2 in file order.
		 for( int i = 0; i < page.Count; i++ ) { page[i].num = i; }
		 for( int i = 0; i < list.Count; i++ ) { list[i].num = i; }
	}
}
[XmlRootAttribute("records")]
public class LevelRecords
{
	public static Action<LevelRecords> onChange;

	//list
	[XmlArray("record"), XmlArrayItem("item")]
	public List<LevelRecord> list { get; set; }
	
	//find
	public LevelRecord this[int nIndex] { get { return list[nIndex]; } }
	//find
	public LevelRecord this[string name]
	{
		get
		{
			LevelRecord record;
			// The hashtable is filled only by Normalize, so before that every name lookup returns
			// null.
			if( table.ContainsKey(name) == false )
			{
				record = null;
			}
			else
			{
				record = table[name] as LevelRecord;
			}
			return record;
		}
	}
	
	//hash
	private Hashtable table = new Hashtable();
	
	//constructor
	public LevelRecords()
	{
		list = new List<LevelRecord>();
	}
	
	//normalize
	public void Normalize( LevelTables tables )
	{
		//normalize - name
		table.Clear();

		// A scratch container collects records in table order; its list is copied into this one at
		// the end.
		LevelRecords records = new LevelRecords();
		for( int i = 0; i < tables.list.Count; i++ )
		{
			LevelTable table = tables.list[i];
			table.num = i;
			// Groups 25 levels per block of 1000: i=0 gives "0", i=24 gives "24", i=25 gives
			// "1000", and i=53 gives 3 + 2*1000 = "2003"; distinct i always gives distinct names.
			table.name = ((i % 25) + ((i / 25) * 1000)).ToString();
			
			//find or create
			LevelRecord record = list.Find(item=>item.name == table.name);
			if(record == null) { record = new LevelRecord(); }
			
			//reference
			record.refer = table;			
			record.Normalize();

			//add
			records.list.Add(record);
			// Hashtable.Add throws if the key is already present, which cannot happen here because
			// the generated names are unique.
			this.table.Add(record.name,record);
		}
		
		//clear
		list.Clear();
		// Replacing the contents drops any saved record whose name matched no table, and leaves
		// the list in table order.
		list.AddRange(records.list);
		records.list.Clear();
	}
	
	//release memory
	public void Release()
	{
		list.Clear();
	}

	//dump
	public void dump()
	{
		//Debug
		UnityEngine.Debug.Log(string.Format("Dump LevelRecords : list({0})",list.Count));
		for( int i = 0; i < list.Count; i++ )
		{
			list[i].dump();
		}
	}
	
	public void Save( string fileName )
	{
		TableRecord.SaveRecord<LevelRecords>( fileName, this, true, true, false );
	}
	
	public float ScoreTotal()
	{
		// One point per level, so the maximum score equals the level count.
		return list.Count * 1.0f;
	}
	public float ScoreCurrent()
	{
		float score		= 0.0f;
		for( int i=0; i<list.Count; ++i )
		{
			if( list[i].best <= 0 ) { continue; }
			// Both branches add 1.0, so the result equals CountClear as a float.
			score += ( list[i].IsPerfect() == false )? 1.0f : 1.0f;
		}
		return score;
	}

	public int CountClear()
	{
		int counter = 0;
		for( int n = 0; n < list.Count; n++ )
		{
			if( list[n].best <= 0 ) { continue; }
			counter++;
		}
		return counter;
	}
	public bool IsClear()
	{
		// An empty list counts as cleared, since 0 equals 0.
		return ( CountClear() == list.Count );
	}
	
	public int CountPerfect()
	{
		int counter = 0;
		for( int n = 0; n < list.Count; n++ )
		{
			if( list[n].best <= 0 ) { continue; }
			if( list[n].IsPerfect() == false ) { continue; }
			counter++;
		}
		return counter;
	}
	public bool IsPerfect()
	{
		// An empty list counts as perfect as well; a level counts only when it is played and
		// IsPerfect holds.
		return ( CountPerfect() == list.Count );
	}
}

[XmlRootAttribute("item")]
public class PackageTable
{
	public static Action<PackageTable> onChange;

	/// <summary>
	/// Lazy caches filled by the getters below; the setters can replace or clear them.
	/// </summary>
	LevelContainer _levelContainer = null;
	TimeAttackContainer _timeAttackContainer = null;
	
	[XmlAttribute("num")]
	public int num { get; set; }
	[XmlAttribute("name")]
	public string name { get; set; }
	[XmlAttribute("display")]
	public string display { get; set; }
	[XmlAttribute("description")]
	public string description { get; set; }
	
	[XmlAttribute("width")]
	public int width { get; set; }
	[XmlAttribute("height")]
	public int height { get; set; }
		
	[XmlAttribute("type")]
	public int type { get; set; }
	
	[XmlAttribute("clear")]
	public string clear { get; set; }
	[XmlAttribute("perfect")]
	public string perfect { get; set; }
	
	[XmlAttribute("color_r")]
	public int color_r { get; set; }
	[XmlAttribute("color_g")]
	public int color_g { get; set; }
	[XmlAttribute("color_b")]
	public int color_b { get; set; }
	
	[XmlAttribute("iap")]
	public string iap { get; set; }
	
	//refference
	[XmlIgnore]
	public PackageRecord refer { get; set; }
	
	public PackageTable() //new constructor
	{
		color_r = 255;
		color_g = 255;
		color_b = 255;
		clear = string.Empty;
		perfect = string.Empty;
	}
	
	[XmlIgnore]
	public bool isIAP
	{
		get
		{
			// A null or empty product id means the package is not a purchase.
			if(iap == null || iap.Length <= 0)
			{
				return false;
			}	
			return true;
		}
	}
	
	[XmlIgnore]
	public LevelContainer levelContainer
	{
		get
		{
			// Built once, on first access with a non-empty name; it loads files prefixed with the
			// package name.
			if( _levelContainer == null && name.Length > 0 ) // create if needed
			{
				_levelContainer = new LevelContainer();
				_levelContainer.Load(name);
				_levelContainer.package = this;
				
				// refer is set by PackageRecords.Normalize; the record's scores are copied only at
				// this moment, not on later progress.
				if( refer != null )
				{
					refer.scoreTotal   = _levelContainer.records.ScoreTotal();
					refer.scoreCurrent = _levelContainer.records.ScoreCurrent();
				}
			}
			return _levelContainer;
		}
		set
		{
			_levelContainer = value;
		}
	}
	
	[XmlIgnore]
	public TimeAttackContainer timeAttackContainer
	{
		get
		{
			if( _timeAttackContainer == null && name.Length > 0 ) // create if needed
			{
				_timeAttackContainer = new TimeAttackContainer();
				// Time-attack data uses the package name with a "time_" prefix, so it lives in
				// separate files.
				_timeAttackContainer.Load("time_"+name);
			}
			return _timeAttackContainer;
		}
		set
		{
			_timeAttackContainer = value;
		}
	}

	public string displayName
	{
		get
		{
			// Falls back to the internal name when display is null or empty.
			return ( display != null && display.Length > 0 )? display : name;
		}
	}

	[XmlAttribute("iapNew")]
	public string iapNew { get; set; }
	[XmlAttribute("packageSetId")]
	public string packageSetId { get; set; }
	[XmlAttribute("packageSetName")]
	public string packageSetName { get; set; }
	[XmlAttribute("addedVersion")]
	public string addedVersion { get; set; }
}
[XmlRootAttribute("item")]
public class PackageRecord
{
	[XmlAttribute("name")]
	public string name { get; set; }
	[XmlAttribute("page")]
	public int page { get; set; }
	[XmlAttribute("scoreCurrent")]
	public float scoreCurrent { get; set; }
	[XmlAttribute("scoreTotal")]
	public float scoreTotal { get; set; }
	[XmlAttribute("countClear")]
	public int countClear { get; set; }
	[XmlAttribute("countPerfect")]
	public int countPerfect { get; set; }
	[XmlAttribute("clear")]
	public bool clear { get; set; }
	[XmlAttribute("perfect")]
	public bool perfect { get; set; }
	
	//refference
	[XmlIgnore]
	public PackageTable refer { get; set; }
	
	public void Normalize()
	{
		// Requires refer, which PackageRecords.Normalize sets just before calling this.
		name = refer.name;
	}
	
	public void dump()
	{
	}

	[XmlAttribute("isShowObjective")]
	public bool isShowObjective { get; set; }
	[XmlIgnore]
	public bool isClear { get { return clear; } set { clear = value; } }
	[XmlIgnore]
	public bool isPerfect { get { return perfect; } set { perfect = value; } }
}
[XmlRootAttribute("item")]
public class PackageAchievementTable
{
	[XmlAttribute("count")]
	public int count { get; set; }
	[XmlAttribute("clear")]
	public string clear { get; set; }
	[XmlAttribute("perfect")]
	public string perfect { get; set; }
}
[XmlRootAttribute("item")]
public class PackageAchievementRecord
{
	[XmlAttribute("count")]
	public int count { get; set; }
	[XmlAttribute("clear")]
	public bool clear { get; set; }
	[XmlAttribute("perfect")]
	public bool perfect { get; set; }
	
	public PackageAchievementRecord() //new constructor
	{
		clear = false;
		perfect = false;
	}

	[XmlIgnore]
	public bool isClear { get { return clear; } set { clear = value; } }
	[XmlIgnore]
	public bool isPerfect { get { return perfect; } set { perfect = value; } }
}
[XmlRootAttribute("tables")]
public class PackageTables
{
	[XmlArray("table"), XmlArrayItem("item")]
	public List<PackageTable> list { get; set; }
	
	[XmlArray("trial"), XmlArrayItem("item")]
	public List<PackageTable> trial { get; set; }

	[XmlArray("achievement"), XmlArrayItem("item")]
	public List<PackageAchievementTable> listAchievement { get; set; }
	
	public PackageTables()
	{
		list = new List<PackageTable>();
		trial = new List<PackageTable>();
		
		listAchievement = new List<PackageAchievementTable>();
	}
}
[XmlRootAttribute("records")]
public class PackageRecords
{
	public static Action<PackageRecords> onChange;

	//list
	[XmlArray("record"), XmlArrayItem("item")]
	public List<PackageRecord> list { get; set; }
	
	//page
	[XmlAttribute("page")]
	public int page { get; set; }
	
	[XmlAttribute("page_more")]
	public int pageMore { get; set; }

	[XmlAttribute("trialPackage")]
	public int trialPackage { get; set; }
	
	[XmlArray("achievement"), XmlArrayItem("item")]
	public List<PackageAchievementRecord> listAchievement { get; set; }
	
	//find
	public PackageRecord this[int nIndex] { get { return list[nIndex]; } }
	//find
	public PackageRecord this[string name]
	{
		get
		{
			PackageRecord record;
			if( table.ContainsKey(name) == false )
			{
				record = null;
			}
			else
			{
				record = table[name] as PackageRecord;
			}
			return record;
		}
	}
	
	//hash
	private Hashtable table = new Hashtable();
	
	//constructor
	public PackageRecords()
	{
		page = 0;
		pageMore = 0;
		trialPackage = 0;
		list = new List<PackageRecord>();
		listAchievement = new List<PackageAchievementRecord>();
	}
	
	//normalize
	public void Normalize( PackageTables tables )
	{
		//normalize - name
		table.Clear();
		
		PackageRecords records = new PackageRecords();
		for( int i = 0; i < tables.list.Count; i++ )
		{
			PackageTable table = tables.list[i];
			
			//find or create
			PackageRecord record = list.Find(item=>item != null && table.name == item.name);
			if(record == null) { record = new PackageRecord(); }
			
			//reference
			record.refer    = table;	
			// Links both ways, so the table can reach its record (used when building
			// levelContainer) and the record can reach its table.
			table.refer     = record;
			
			record.Normalize();
			
			//add
			records.list.Add(record);
			// If two tables share a name, both find the same record and Add throws on the repeated
			// key.
			this.table.Add(record.name,record);
		}
		
		//clear
		list.Clear();
		list.AddRange(records.list);
		records.list.Clear();
	}
	
	//release memory
	public void Release()
	{
		list.Clear();
	}

	//dump
	public void dump()
	{
		//Debug
		UnityEngine.Debug.Log(string.Format("Dump PackageRecords : list({0})",list.Count));
		for( int i = 0; i < list.Count; i++ )
		{
			list[i].dump();
		}
	}
	
	public void Save( string fileName )
	{
		TableRecord.SaveRecord<PackageRecords>( fileName, this, true, true, false );
	}
	
	// find PackageAchievementRecord with same PackageAchievementTable.count
	// or create PackageAchievementRecord if not exist
	public PackageAchievementRecord GetPackageAchievementRecord( PackageAchievementTable achievementTable )
	{
		// Matching is by count; a missing record is created and appended, so repeated calls for
		// one table return the same object.
		PackageAchievementRecord achievementRecord = this.listAchievement.Find(item => item.count == achievementTable.count);
		if (achievementRecord == null)
		{
			achievementRecord = new PackageAchievementRecord();
			achievementRecord.count = achievementTable.count;
			this.listAchievement.Add(achievementRecord);
		}
		
		return achievementRecord;
	}

	// sum of the stars of every level
	[XmlAttribute("totalStars")]
	public int totalStars { get; set; }
}



public class PackageContainer : Singleton<PackageContainer>
{
	public PackageTables tables;
	public PackageRecords records;
	
	public string fileName = "package";
	
	// default constructor
	// call from static
	public PackageContainer()
	{
		// The container is fully loaded and normalised as soon as it is constructed.
		Load();
	}

	// additional jobs
	void LoadPost()
	{
	}
	
	public void Load()
	{
		// Tables are loaded by name through TableRecord, while records come from a file under the
		// persistent data path.
		tables = TableRecord.LoadTable<PackageTables>(fileName+"_tables");

		string path = Application.persistentDataPath+"//"+fileName+"_records.xml";
		records = TableRecord.LoadRecord<PackageRecords>(path,true,true,true);
		// If the first read set TableRecord.lastException, the load is tried again with the last
		// flag false.
		if( TableRecord.lastException == true )
		{
			records = TableRecord.LoadRecord<PackageRecords>(path,true,true,false);
		}
		// Must follow both loads, since it pairs the loaded records with the loaded tables.
		Normalize();
		LoadPost();
	}

	public void Save()
	{
		string path = Application.persistentDataPath+"//"+fileName+"_records.xml";
		TableRecord.SaveRecord<PackageRecords>(path,records,true,true,true);

	}
	
	private void Normalize()
	{
		records.Normalize(tables);
	}
	
	public void dump()
	{
	}
}



public class LevelContainer
{
	public LevelTables tables;
	public LevelRecords records;
	
	public PackageTable package;
	
	public string fileName = string.Empty;
	
	public LevelContainer()
	{
		tables = new LevelTables();
		records = new LevelRecords();
		// fileName is still empty here, so Load returns at once and the empty tables and records
		// from above remain until Load(fileName) runs.
		Load();
	}

	public void Reset()
	{
		for( int i=0; i<records.list.Count; ++i )
		{
			records.list[i].Init();
		}
	}

	public void Load( string fileName )
	{
		// Stored before loading, because the parameterless Load and Save build their paths from
		// this field.
		this.fileName = fileName;
		
		UnityEngine.Debug.Log(string.Format("LevelContainer::Load({0})",fileName));
		
		Load();
	}
	
	void Load()
	{
		//invalid
		if(fileName == string.Empty) { return; }
		
		tables = TableRecord.LoadTable<LevelTables>(fileName+"_tables");

		string path = Application.persistentDataPath+"//"+fileName+"_records.xml";
		records = TableRecord.LoadRecord<LevelRecords>(path,true,true,true);
		if( TableRecord.lastException == true )
		{
			// Same single retry as PackageContainer.Load, with the last flag false.
			records = TableRecord.LoadRecord<LevelRecords>(path,true,true,false);
		}
		// Assigns level names and rebuilds records in table order; LoadPost relies on that order
		// to treat index 0 as the first level.
		Normalize();
		LoadPost();
	}

	public void Save()
	{
		string path = Application.persistentDataPath+"//"+fileName+"_records.xml";
		TableRecord.SaveRecord<LevelRecords>(path,records,true,true,true);
		// Runs after the file is written, so its unlock changes only the in-memory list.
		SavePost();
	}

	void Normalize()
	{
		records.Normalize(tables);
	}

	void LoadPost()
	{
		// unlock first level
		if( records != null && records.list.Count > 0 ) { records.list[0].locked = false; }
	}

	void SavePost()
	{
		// unlock first level
		if( records != null && records.list.Count > 0 ) { records.list[0].locked = false; }
	}

	public void dump()
	{
	}

	// Data layer: the levels, pages and statistics as the screens read them (Data.Package.levelTables).
	Data.Level[] _levels = null;
	public Data.Level[] levels
	{
		get
		{
			if( _levels == null )
			{
				// Built once, from the tables present at first access, with one Data.Level per
				// table entry.
				_levels = new Data.Level[tables.list.Count];
				for( int i = 0; i < _levels.Length; i++ ) { _levels[i] = new Data.Level(this, tables.list[i]); }
			}
			return _levels;
		}
	}
	/// <summary>
	/// Copies the page list into a new array on each call.
	/// </summary>
	public LevelPage[] pages { get { return tables.page.ToArray(); } }
	public bool IsClear() { return records.IsClear(); }
	public bool IsPerfect() { return records.IsPerfect(); }
}
