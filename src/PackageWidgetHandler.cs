/*
 * Shows one package entry in a list: its name, a colored icon, its description, its progress
 * score, a short icon caption, and free, new and lock markers. Awake caches the lock and arrow
 * objects. SetData stores the Package, switches lock or arrow visibility, and then calls
 * DoDataExchange, which copies the package fields into the text meshes and sprites. DoDataExchange
 * reads data without a null check, so SetData must run before it. A click climbs to the scene root
 * and sends it OnClick_package with this widget, so the receiver can read data.
 */
using UnityEngine;
using Data;

public class PackageWidgetHandler : MonoBehaviour, IHandlerBase, IWidget {

	// ---------------------------------------------
	#region component
	// ---------------------------------------------
	GameObject parent;
	public Package data;
	[SerializeField, HideInInspector]
	tk2dSprite imgLock;

	[SerializeField, HideInInspector]
	tk2dSprite imgArrow;

	[HideInInspector, SerializeField]
	tk2dSprite icon;

	[HideInInspector, SerializeField]
	tk2dSprite icon_free;

	[SerializeField, HideInInspector]
	tk2dTextMesh icon_text;

	[SerializeField, HideInInspector]
	tk2dTextMesh description;

	[SerializeField, HideInInspector]
	tk2dTextMesh packageName;

	[SerializeField, HideInInspector]
	tk2dTextMesh score;

	public GameObject formimgLock;
	public GameObject formimgArrow;
	public GameObject newLabel;
	// ---------------------------------------------
	#endregion
	

	void Awake()
	{
		// Awake runs before any SetData call, so these cached objects are ready when SetData
		// toggles their renderers.
		formimgLock = Scene.FindInChildren(gameObject, "@imgLock").gameObject;
		formimgArrow = Scene.FindInChildren(gameObject, "@imgArrow").gameObject;
	}

	/// <summary>
	///  초기화
	/// </summary>
	public void SetData(Package _data, bool locked = false) {
		// The assert only guards debugging; a null package would still fail later, in
		// DoDataExchange.
		PriveLio.Diagnostics.Debugger.Assert(_data != null);
		data = _data;
		//	===============================================================
		#region Lock이 되어있는 경우
		//	===============================================================
		if (!locked)
		{
			// Unlocked packages show the arrow and hide the lock; locked ones show the reverse, so
			// exactly one of the two is visible.
			formimgLock.renderer.enabled = false;
			formimgArrow.renderer.enabled = true;
		}
		else
		{
			formimgLock.renderer.enabled = true;
			formimgArrow.renderer.enabled = false;	
		}
		//	===============================================================
		#endregion
		//	===============================================================
		DoDataExchange();
	}
	
	#region HandlerBase

	public void DoDataExchange() {
		// ---------------------------------------------
		#region Package Name
		// ---------------------------------------------
		packageName.text = data.display;
		packageName.Commit();
		// ---------------------------------------------
		#endregion

		// ---------------------------------------------
		#region CameraTarget
		// ---------------------------------------------
		Color32 col = new Color32(data.color[0], data.color[1], data.color[2], data.color[3]);

		// data.color is read as RGBA bytes at indexes 0 to 3, so it needs at least four entries.
		icon.color = col;


		// The camera is found under the scene root that owns the parent, so the button hit-tests
		// against the camera that renders this list.
		var sceneRoot = Scene.FindSceneRoot(transform.parent.gameObject).transform;

		GetComponent<tk2dButton>().viewCamera = sceneRoot.GetComponentInChildren<Camera>();
		description.text = data.description;
		description.Commit();
		// ---------------------------------------------
		#endregion

		// ---------------------------------------------
		#region Score 표시
		// ---------------------------------------------
		score.text = string.Format("{0}/{1}", data.record.scoreCurrent, data.levelTables.levels.Length);
		// Shows current score over the number of levels, for example 3 of 30 levels gives "3/30".
		score.Commit();
		// ---------------------------------------------
		#endregion
		icon_text.text = GetTitle(data.display);
		// Commit is needed after each text change for the tk2d mesh to rebuild.
		icon_text.Commit();
		// ---------------------------------------------
		#region free label
		// ---------------------------------------------
		if (string.IsNullOrEmpty(data.iapNew))
		{
			// The free marker shows only when the package has no iapNew value, either null or
			// empty.
			icon_free.gameObject.SetActive(true);
		}
		else
		{
			icon_free.gameObject.SetActive(false);
		}
		// ---------------------------------------------
		#endregion
		
		// ---------------------------------------------
		#region newLabel off
		// ---------------------------------------------
		newLabel.SetActive(false);
		// ---------------------------------------------
		#endregion 
		
		// ---------------------------------------------
		#region newLabel on
		// ---------------------------------------------
		if(!string.IsNullOrEmpty(data.addedVersion)) {
			// The label is first switched off, then switched on here only when addedVersion is
			// set, so a reused widget does not keep a stale label.
			AttachNewLabel();
		}
		// ---------------------------------------------
		#endregion
	}

	#endregion


	// ---------------------------------------------
	#region Event

	void OnClick_Self(GameObject obj)
	{
		// Receives the GameObject that was clicked; its parent is used to find the scene root.
		Debug.Log("OnClick_Self : " + obj.name);
		
		parent = Scene.FindSceneRoot( obj.transform.parent.gameObject );
		// SendMessage delivers the click to the scene root by method name, passing this widget so
		// the receiver gets the package.
		parent.SendMessage("OnClick_package", this);
	}
	// ---------------------------------------------
	#endregion
	// ---------------------------------------------
	#region Function
	
	string GetTitle(string packageName){
		// Collects leading digits of the name; if the name starts with a non-digit, keeps only
		// that first character instead.
		string resultString = string.Empty;
		string resultString2 = string.Empty;
		
		foreach (char c in packageName){
			if (char.IsDigit(c)){
				resultString += c;
			}else{
				resultString2 = string.Empty + c;
				break;
			}
		}
		
		// For example "12 Dots" gives "12", stopping at the space, and "Classic" gives "C". An
		// empty name gives an empty string.
		return resultString != string.Empty ? resultString : resultString2;
	}
	// ---------------------------------------------
	#endregion
	
	// ---------------------------------------------
	#region function
	// ---------------------------------------------
	
	void AttachNewLabel(){
		// ---------------------------------------------
		#region newLabel on
		// ---------------------------------------------		
		newLabel.SetActive(true);
		// The shift is added to the current position, which makes room for the new label beside
		// the name.
		packageName.transform.localPosition += Vector3.right * 1.5f;
		// ---------------------------------------------
		#endregion
	} 
	
	// ---------------------------------------------
	#endregion
}
