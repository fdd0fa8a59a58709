// Stand-in for the iTween animation plug-in: ScaleFrom, run by an iTween component on the target
// over the engine clock.
using UnityEngine;

public class iTween : MonoBehaviour {
	Vector3 from, to;
	float time, elapsed;

	// Sets the scale to amount at once and grows it back to the original scale over time seconds.
	public static void ScaleFrom(GameObject target, Vector3 amount, float time) {
		iTween tween = target.GetComponent<iTween>();
		if (tween == null) {
			tween = target.AddComponent<iTween>();
			tween.to = target.transform.localScale;
		}
		tween.from = amount;
		tween.time = time;
		tween.elapsed = 0;
		target.transform.localScale = amount;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		transform.localScale = Vector3.Lerp(from, to, t);
		if (t >= 1) Destroy(this);
	}
}
