// Stand-in for Prime31's Etcetera plug-in: the app-review prompt, which logs what it was asked.
using UnityEngine;

public static class Etcetera {
	// The prompt's answer would go back to this object; this stand-in never answers.
	public static void InitAskForReview(GameObject go) { }

	public static void AskForReview(string title, string message) {
		Debug.Log("[review] " + title + ": " + message);
	}
}
