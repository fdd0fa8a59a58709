// Stand-in for NGUI (UIButtonColor, UIButton, UIButtonMessage): a click (NGUI's OnClick message)
// sends functionName to target with the button's GameObject.
using UnityEngine;

public class UIButtonColor : MonoBehaviour {
	public Color pressed;
	public GameObject tweenTarget;
}

public class UIButton : UIButtonColor {
}

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick() {
		if (enabled && target != null && !string.IsNullOrEmpty(functionName)) {
			target.SendMessage(functionName, gameObject);
		}
	}
}
