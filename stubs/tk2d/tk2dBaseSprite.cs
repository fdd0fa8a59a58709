// Stand-in for 2D Toolkit (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dSpriteCollectionData):
// the sprite name and colour are kept; nothing is drawn. The collection is a blank placeholder in
// which every sprite name exists.
using UnityEngine;

public class tk2dSpriteCollectionData {
	// A stable id >= 0 for every non-empty name.
	public int GetSpriteIdByName(string name, int defaultValue) {
		if (string.IsNullOrEmpty(name)) return defaultValue;
		int id = 0;
		foreach (char c in name) id = unchecked(id * 31 + c);
		return id & int.MaxValue;
	}
}

public class tk2dBaseSprite : MonoBehaviour {
	static tk2dSpriteCollectionData blankCollection = new tk2dSpriteCollectionData();

	public Color color = Color.white;
	[SerializeField] string _spriteName = "";

	public tk2dSpriteCollectionData Collection { get { return blankCollection; } }

	public string spriteName {
		get { return _spriteName; }
		set {
			_spriteName = value;
			UpdateMaterial();
		}
	}

	public virtual void Build() {
	}

	protected virtual void UpdateMaterial() {
	}

	protected virtual void UpdateCollider() {
	}
}

public class tk2dSprite : tk2dBaseSprite {
}

public class tk2dSlicedSprite : tk2dBaseSprite {
}
