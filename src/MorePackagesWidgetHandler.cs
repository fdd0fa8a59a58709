/*
 * A list entry for a package set. SetData stores the package, shows either the purchased mark or
 * the arrow, then labels the entry. A click forwards this widget to the scene root as
 * OnClick_Morepackages.
 */
using UnityEngine;

using System;
using Data;

public class MorePackagesWidgetHandler : MonoBehaviour, IHandlerBase, IWidget
{

	public void SetData(Package _data , bool isPurchased = false)
	{
		data = _data;		

		purchased.gameObject.SetActive(isPurchased);
		arrow.gameObject.SetActive(!isPurchased);

		DoDataExchange();
	}

	public void DoDataExchange()
	{
		Transform trRoot = Scene.FindSceneRoot(transform.parent.gameObject).transform;	
	 	// The button camera comes from the scene root, so the widget must already be parented in
	 	// its scene.
	 	gameObject.GetComponent<tk2dButton>().viewCamera =	trRoot.GetComponentInChildren<Camera>();

		// Only the last character of packageSetId is parsed, so an id ending in 3 shows "More
		// Packages 3".
		int packageSetNumber = Convert.ToInt32(data.packageSetId.Substring(data.packageSetId.Length - 1, 1));
		TextMorePackages.text = "More Packages " + packageSetNumber ;
		TextMorePackages.Commit();

	}




	void OnClick_Self( GameObject obj )
	{
		parent = Scene.FindSceneRoot(obj.transform.parent.gameObject);
		
		parent.SendMessage("OnClick_Morepackages", this);

	}


	GameObject parent;

	public Package data;

	[SerializeField]
	[HideInInspector]
	tk2dThemeTextMesh TextMorePackages;
	[SerializeField]
	[HideInInspector]
	tk2dSprite purchased;
	[SerializeField]
	[HideInInspector]
	tk2dThemeSprite arrow;
}
