using UnityEngine;

/// <summary>
/// The colour theme, "white" or "black", kept in PlayerPrefs.
/// </summary>
public static class ChangeThemeCtrl {
	const string prefsKey = "theme";

	public static string currentTheme {
		get { return PlayerPrefs.GetString(prefsKey, "white"); }
	}

	/// <summary>
	/// Saves the theme and re-themes every theme sprite and text of the loaded screens.
	/// </summary>
	public static void SetChange(string theme) {
		PlayerPrefs.SetString(prefsKey, theme);
		foreach (GameObject root in Scene.LoadedRoots) {
			if (root != null)
				ChangeTheme(root.transform);
		}
	}

	static void ChangeTheme(Transform t) {
		foreach (Component c in t.gameObject.GetComponents<Component>()) {
			if (c is tk2dThemeSprite)
				((tk2dThemeSprite)c).ChangeTheme();
			else if (c is tk2dThemeSlicedSprite)
				((tk2dThemeSlicedSprite)c).ChangeTheme();
			else if (c is tk2dThemeTextMesh)
				((tk2dThemeTextMesh)c).ChangeTheme();
		}
		foreach (Transform child in t)
			ChangeTheme(child);
	}
}
