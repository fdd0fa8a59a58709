using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh game in this process: an empty save folder, a reset engine, and the static
/// state of the game and the stand-ins as it was when they were loaded. Restart keeps the save folder,
/// as a second start of the player does.
/// </summary>
public static class TestGame
{
	static List<KeyValuePair<FieldInfo, object>> initial;
	public static string saveDir;

	public static void Fresh()
	{
		saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Engine.output = line => { };
		Restart();
	}

	public static void Restart()
	{
		if (saveDir == null) saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveDir);
		Engine.Reset();
		if (initial == null) initial = Snapshot();
		foreach (var kv in initial) Restore(kv.Key, kv.Value);
	}

	/// <summary>The static fields of the game's and stand-ins' types, including the closed generics the game's classes derive from.</summary>
	static List<KeyValuePair<FieldInfo, object>> Snapshot()
	{
		var types = new HashSet<Type>();
		foreach (var asm in new[] { typeof(Director).Assembly, typeof(Engine).Assembly })
			foreach (var t in asm.GetTypes()) {
				if (t.IsGenericTypeDefinition || t.Namespace == "UnityEngine") continue;
				types.Add(t);
				for (var b = t.BaseType; b != null; b = b.BaseType)
					if (b.IsGenericType && !b.ContainsGenericParameters && b.Assembly == asm) types.Add(b);
			}
		types.Add(typeof(DataContainer<Data.Root>));
		types.Add(typeof(Singleton<UnityEngine.SocialPlatforms.PPrefs.PPrefsSocialPlatform>));
		var list = new List<KeyValuePair<FieldInfo, object>>();
		foreach (var t in types) {
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral) list.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
		}
		return list;
	}

	static void Restore(FieldInfo f, object value)
	{
		var current = f.GetValue(null);
		bool collection = value is ICollection && !f.FieldType.IsArray;
		if (f.IsInitOnly) {
			// A readonly collection is emptied in place.
			if (collection) current.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(current, null);
			return;
		}
		f.SetValue(null, collection ? Activator.CreateInstance(value.GetType()) : value);
	}

	/// <summary>Collects what the game writes to the console from now on.</summary>
	public static List<string> Capture()
	{
		var lines = new List<string>();
		Engine.output = lines.Add;
		return lines;
	}
}
