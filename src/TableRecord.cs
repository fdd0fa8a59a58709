using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XML tables from Resources and XML records under persistentDataPath.
/// </summary>
public static class TableRecord
{
	// set when the last LoadRecord failed to read its file
	public static bool lastException = false;

	// a table shipped in Resources (name without extension); an empty T when there is none
	public static T LoadTable<T>(string name) where T : new()
	{
		TextAsset asset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
		if( asset == null )
		{
			Debug.LogWarning("TableRecord: no table " + name);
			return new T();
		}
		using( StringReader reader = new StringReader(asset.text) )
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}

	// Reads the record at path (primary) or its backup copy path.bak (kept by SaveRecord).
	// A missing or unreadable file gives a fresh T when create is set, else null; log writes a
	// warning when the read fails.
	public static T LoadRecord<T>(string path, bool create, bool log, bool primary) where T : class, new()
	{
		lastException = false;
		string file = primary ? path : path + ".bak";
		T record = null;
		if( File.Exists(file) )
		{
			try
			{
				using( FileStream stream = File.OpenRead(file) )
				{
					record = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
				}
			}
			catch( Exception e )
			{
				lastException = true;
				if( log ) { Debug.LogWarning("TableRecord: cannot read " + file + ": " + e.Message); }
			}
		}
		if( record == null && create ) { record = new T(); }
		return record;
	}

	// Writes the record to path (primary) or to path.bak only; create makes the folder,
	// backup keeps the previous file as path.bak first.
	public static void SaveRecord<T>(string path, T record, bool create, bool backup, bool primary)
	{
		string file = primary ? path : path + ".bak";
		if( create ) { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file))); }
		if( backup && primary && File.Exists(file) ) { File.Copy(file, path + ".bak", true); }
		using( FileStream stream = File.Create(file) )
		{
			new XmlSerializer(typeof(T)).Serialize(stream, record);
		}
	}
}
