/*
 * Fetches an HTML popup from a server and shows it through PowerUI. OpenURL adds device, screen
 * and store details to the URL as one data parameter and starts WaitForRequest on the singleton
 * instance. WaitForRequest puts the reply into the document body. If the popup is not suppressed,
 * it hooks up the tab and list handlers, blocks the scene camera and shows the GUI node. OnClose
 * undoes the blocking and the GUI node, and can save the page's date so the same popup stays
 * hidden.
 */
using UnityEngine;
using PowerUI;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class PoweruiManager : SingletonMonoBehaviour<PoweruiManager> {

	public TextAsset HtmlFile;

	/// <summary>
	/// StartScroll sets Scrolling and StartY, and ScrollNow reads them, so a drag must begin with
	/// StartScroll.
	/// </summary>
	static private PowerUI.Element Scrolling;
	static private int StartY;

	/// <summary>
	/// Taken from the last loaded page's popup_name element. If a new page has no such element, the
	/// previous name remains.
	/// </summary>
	static private string popupName;

	void OnEnable ()
	{
		// Start and initialize powerui..
		UI.Start ();
	}

	static public void OpenURL(string url)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("publickey",string.Format("{0}",PriveLio.Context.BMPlatform.appID));
		dic.Add("uuid",string.Format("{0}",SystemInfo.deviceUniqueIdentifier));
		dic.Add("version",string.Format("{0}",PriveLio.NativeInterface.GetBundleVersion ()));
		dic.Add ("width", string.Format ("{0}", Screen.width));
		dic.Add ("height", string.Format ("{0}", Screen.height));
		dic.Add("resolution_width",string.Format("{0}",Screen.currentResolution.width));
		dic.Add("resolution_height",string.Format("{0}",Screen.currentResolution.height));
		dic.Add("store",string.Format("{0}",PriveLio.Context.BMPlatform.storeType.ToString()));

		url += "?data=" + PriveLio.WWWPriveLio.GetParameter(dic);
		UnityEngine.Debug.Log(url);
		WWW www = new WWW (url);
		// WaitForRequest is static, so it runs as a coroutine on the singleton instance.
		PoweruiManager.Instance.StartCoroutine( WaitForRequest(www));
	}


	void OnDisable ()
	{
		// De-initialize powerui.. (this will close the current document if loaded).
		UI.Destroy ();

	}

	
	// Update is called once per frame
	void Update () {
		UI.Update ();
	}

	void OnGUI ()
	{
		UI.HandleInput ();	// (important! - this makes it all work at all!).
	}

	static IEnumerator WaitForRequest(WWW www) {
		yield return www;
		// Check for errors
		if (www.error == null) {
			UnityEngine.Debug.Log(www.text);
			// The whole body is replaced before any element is looked up.
			UI.document.body.innerHTML = www.text;

			if(UI.document.getElementById("popup_name") != null)
			{
				popupName = UI.document.getElementById("popup_name")["popup_name"];
			}

			// A suppressed popup gets no click handlers, and its GUI node is never activated.
			if(IsDisplayPopup() == false)
				yield break;

			// @tab
			List<PowerUI.Element> allTab = UI.document.body.getElementsWithProperty("category","tab");
			foreach(PowerUI.Element tab in allTab)
			{
				tab.OnMouseUp += Onclick_tab;
			}

			// @list
			List<PowerUI.Element> allList = UI.document.body.getElementsWithProperty("category","list");
			foreach(PowerUI.Element list in allList)
			{
				list.OnMouseUp += Onclick_list;
			}

			if(Scene.CurrentScene() != null)
			{
				// The camera stays blocked while the popup is shown. OnClose unblocks it.
				Scene.Block(Scene.SceneCamera);
			}
			UI.GUINode.SetActive(true);
		} else {
			UnityEngine.Debug.Log("WWW Error: "+ www.error);    
		}
	} 

	static public void Onclick_tab(PowerUI.UIEvent mouseEvent)
	{
		string tab_name = mouseEvent.target["tab"];
		// Tabs are the elements with ids tab1 to tabN, where N is the tabcnt attribute. With
		// tabcnt 3 and a click on tab2, tab2 is shown, and tab1 and tab3 are hidden.
		int tabcnt	= int.Parse(UI.document.getElementById("tabcnt")["tabcnt"]);

		Element currentTab = UI.document.getElementById(tab_name);
		for(int i = 1; i < tabcnt + 1;i++ )
		{
			string t = "tab"+i;
			if(t == tab_name)
			{
				currentTab.style.display = "block";
				currentTab.RequireLayout();
			}
			else
			{
				// Only tabs currently set to block are changed, so layout is requested just for
				// those.
				if(UI.document.getElementById(t).style.display == "block")
				{
					UI.document.getElementById(t).style.display = "none";
					UI.document.getElementById(t).RequireLayout();
				}
			}
		}
	}

	static public void Onclick_list(PowerUI.UIEvent mouseEvent)
	{
		string list_name = mouseEvent.target["list"];

		PowerUI.Element list = UI.document.getElementById(list_name);
		// Acts as a toggle: any display value other than none becomes none.
		if(list.style.display == "none")
		{
			list.style.display = "block";
		}
		else
		{
			list.style.display = "none";
		}

		list.RequireLayout();
	}

	static public void StartScroll(UIEvent mouseEvent)
	{
		if(mouseEvent.button != 0)
			return;

		// Adds the current scrollTop so that StartY minus clientY gives the scroll offset.
		// Pressing at clientY 300 with scrollTop 40 gives StartY 340, and dragging to 250 then
		// scrolls to 90.
		StartY = mouseEvent.clientY + mouseEvent.target.scrollTop;
		Scrolling = mouseEvent.target;

		Scrolling.Focus();
	}

	static public void ScrollNow(UIEvent mouseEvent)
	{
		int value = StartY - mouseEvent.clientY;
		// The offset is clamped between 0 and max, and max is never negative.
		int max = Scrolling.contentHeight - Scrolling.scrollHeight;
		if(max < 0)
			max = 0;
		if(value < 0)
			value = 0;
		else if(value > max)
			value = max;
		
		Scrolling.scrollTo(0, value);

		// Check to see if we've finished scrolling
		if(!Input.GetMouseButton(0))
		{
			// End the scroll behaviour:
			Scrolling.Unfocus();
		}
	}

	static public void OnClose(UIEvent mouseEvent)
	{
		Element notSeenAgain = UI.document.getElementById("not_seen_again");
		// Saves the page's date under popupName plus _not_seen_again. This happens only when the
		// checkbox value is 1 and a date element exists.
		if(notSeenAgain != null && notSeenAgain["value"] == "1" && UI.document.getElementById("date") != null)
		{
			string d	= UI.document.getElementById("date")["date"];
			string key = popupName + "_not_seen_again";
			PlayerPrefs.SetString(key,d);
		}

		UI.GUINode.SetActive(false);

		if(Scene.CurrentScene() != null)
		{
			Scene.UnBlock(Scene.SceneCamera);
		}
	}

	static public bool IsDisplayPopup()
	{
		string date = string.Empty;
		if(UI.document.getElementById("date") != null)
		{
			date	= UI.document.getElementById("date")["date"];
		}
		string not_seen_again = PlayerPrefs.GetString(popupName + "_not_seen_again");

		// A page without a date is always shown. Otherwise it is hidden only when the saved date
		// matches exactly.
		if(date != string.Empty && not_seen_again == date)
		{
			return false;
		}
			
		return true;
	}

	static public void PrefClear()
	{
		// Setting these keys to empty strings makes any dated popup with these names show again.
		PlayerPrefs.SetString("notice_not_seen_again",string.Empty);
		PlayerPrefs.SetString("notice_list_not_seen_again",string.Empty);
		PlayerPrefs.SetString("qna_not_seen_again",string.Empty);
	}

	static public void Onclick_openWeb(UIEvent mouseEvent)
	{
		// Opens the target's open_url attribute with the platform's URL handler.
		string url = mouseEvent.target["open_url"];
		UnityEngine.Application.OpenURL (url); 
	}

}
