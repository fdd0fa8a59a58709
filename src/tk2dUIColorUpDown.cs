/*
 * Tints a sprite while its tk2dUIItem is pressed. Start subscribes to the press and release
 * events, which set downColor and upColor.
 */
using UnityEngine;

/// <summary>
/// 버튼 색상변경 comp
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class tk2dUIColorUpDown : MonoBehaviour {

	public tk2dBaseSprite buttonSprite;
	public Color upColor = Color.white;
	public Color downColor = Color.black;
	void Start()
	{
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		// RequireComponent guarantees this item exists, so the subscriptions always have a target.
		item.OnDownUIItem += OnDown;
		item.OnUpUIItem += OnUp;
	}
	
	void OnDown(tk2dUIItem item) {
		buttonSprite.color = downColor;
	}
	void OnUp(tk2dUIItem item) {
		buttonSprite.color = upColor;
	}
}
