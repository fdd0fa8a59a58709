// Stand-in for 2D Toolkit (tk2dUIItem): a simulated click raises OnDownUIItem and OnUpUIItem and
// sends SendMessageOnClickMethodName to sendMessageTarget with the item's GameObject.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public event Action<tk2dUIItem> OnDownUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;

	public void SimulateClick() {
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (OnDownUIItem != null) OnDownUIItem(this);
		if (OnUpUIItem != null) OnUpUIItem(this);
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName)) {
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, gameObject);
		}
	}
}
