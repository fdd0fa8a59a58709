// Stand-in for the device's native yes/no dialog (opened by PriveLio.Platform.SystemAlert): it
// keeps the open dialog and its callback until the host answers.
using System;
using UnityEngine;

public static class NativeDialog {
	public static bool IsOpen;
	public static string title, message, yesButton, noButton;
	static Action<bool> callback;

	public static void Open(string title, string message, string yes, string no, Action<bool> callback) {
		IsOpen = true;
		NativeDialog.title = title;
		NativeDialog.message = message;
		yesButton = yes;
		noButton = no;
		NativeDialog.callback = callback;
		Debug.Log("[dialog] " + title + " — " + message + " (" + yes + "/" + no + ")");
	}

	// Closes the dialog, then calls back with the answer.
	public static void Answer(bool yes) {
		if (!IsOpen) return;
		Action<bool> cb = callback;
		IsOpen = false;
		title = message = yesButton = noButton = null;
		callback = null;
		if (cb != null) cb(yes);
	}
}
