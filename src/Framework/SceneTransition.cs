using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The scene change: half the time on the old scene, the change, half the time on the new one.
/// </summary>
public class SceneTransition : ITransition {
	public string Name {
		get { return "Default"; }
	}

	public IEnumerator ShowTransitionEffect(float duration, Action onDidLeaveScene, Action onDidEnterScene) {
		if (duration > 0)
			yield return new WaitForSeconds(duration / 2);
		onDidLeaveScene();
		if (duration > 0)
			yield return new WaitForSeconds(duration / 2);
		onDidEnterScene();
	}
}
