using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings, read from the text asset "locale_EN": one "key=value" a line.
/// </summary>
public static class Locale {
	static Dictionary<string, string> strings;

	/// <summary>
	/// The string of the key, or the key itself when there is none.
	/// </summary>
	public static string GetString(string key) {
		if (strings == null)
			strings = Read("locale_" + LocaleType.EN);
		string value;
		return strings.TryGetValue(key, out value) ? value : key;
	}

	static Dictionary<string, string> Read(string assetName) {
		Dictionary<string, string> result = new Dictionary<string, string>();
		TextAsset asset = Resources.Load(assetName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
			return result;
		foreach (string line in asset.text.Split('\n')) {
			int split = line.IndexOf('=');
			if (split > 0)
				result[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
		}
		return result;
	}
}
