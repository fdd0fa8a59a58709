// Stand-in for NGUI (UIWidget and its kinds: UISprite, UISlicedSprite, UITiledSprite, UIFilledSprite,
// UILabel; UIAtlas, UIFont): values are kept, nothing is drawn; a label writes its text to the console.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public enum Pivot { Left, Center }

	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	// Snaps the widget to whole units.
	public virtual void MakePixelPerfect() {
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}
}

public class UISprite : UIWidget {
	public enum FillDirection { Vertical }

	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite {
	public bool fillCenter = true;
}

public class UITiledSprite : UISprite {
}

public class UIFilledSprite : UISprite {
	public float fillAmount = 1f;
	public FillDirection fillDirection;
}

public class UILabel : UIWidget {
	public UIFont font;
	[SerializeField] string mText = "";

	public string text {
		get { return mText; }
		set {
			if (mText == value) return;
			mText = value;
			Engine.Show(this, value);
		}
	}
}

public class UIAtlas : MonoBehaviour {
}

public class UIFont : MonoBehaviour {
}
