using UnityEngine;

/// <summary>
/// A sprite that shows its "_black" sprite under the black theme when the collection holds it.
/// </summary>
public class tk2dThemeSprite : tk2dSprite {
	public override void Build() {
		ThemedSpriteName();
		base.Build();
	}

	public void ChangeTheme() {
		spriteName = ThemedSpriteName();
	}

	string ThemedSpriteName() {
		string newName = spriteName.Replace("_black", string.Empty);
		if (ChangeThemeCtrl.currentTheme == "black"
			&& !string.IsNullOrEmpty(newName) && Collection.GetSpriteIdByName(newName + "_black", -1) >= 0)
			newName += "_black";
		return newName;
	}

	protected override void UpdateMaterial() {
		string newName = ThemedSpriteName();
		if (spriteName == newName) {
			base.UpdateMaterial();
			UpdateCollider();
			return;
		}
		spriteName = newName;
	}
}
