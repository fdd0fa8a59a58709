using UnityEngine;

/// <summary>
/// A text drawn white under the black theme and grey under the white one.
/// </summary>
public class tk2dThemeTextMesh : tk2dTextMesh {
	void Awake() {
		ChangeTheme();
	}

	public void ChangeTheme() {
		color = ChangeThemeCtrl.currentTheme == "black" ? Color.white : new Color(145 / 255f, 145 / 255f, 145 / 255f);
	}
}
