// Stand-in for the Flurry analytics sender: logs the event.
using UnityEngine;

public static class FlurryLogSender {
	public static void LogRecord(string log) {
		Debug.Log("[analytics] " + log);
	}
}
