// Stand-in for the AdMob ad banner: logs its creation and removal and keeps whether one is shown.
using UnityEngine;

public static class AdMobHelper {
	public static bool isShown;

	public static void CreateBanner() {
		isShown = true;
		Debug.Log("[banner] created");
	}

	public static void DestroyBanner() {
		isShown = false;
		Debug.Log("[banner] destroyed");
	}
}
