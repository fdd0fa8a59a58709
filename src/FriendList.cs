/*
 * Holds inspector-assigned atlases, fonts, camera and scroll root, and forwards clicks to a
 * settable handler.
 */
using System;
using UnityEngine;
using PriveLio;

public class FriendList : MonoBehaviour {
	public UIAtlas gameAtlas;
	public UIAtlas userAtlas;
	public GameObject scrollRoot;
	public UICamera uiCamera;
	public UIFont digitFontBig;
	public UIFont digitFontSmall;
	public UIFont digitFontNormal;
	public UIFont fntNanum24;
	
	/// <summary>
	/// Set from code only; Unity does not save it with the component.
	/// </summary>
	[NonSerialized]
	public Action<GameObject> clickHandler;
	
	void Start () {
	}
	
	void HandleClick(GameObject sender) {
		PriveLio.Platform.SafeCallback(clickHandler, sender);
	}
}
