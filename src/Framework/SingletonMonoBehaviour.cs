using UnityEngine;

/// <summary>
/// One component of type T: the one in the scene if there is one, else a new object carrying it.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				T[] found = Object.FindObjectsOfType<T>();
				instance = found.Length > 0 ? found[0] : new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}

	protected virtual void Awake() {
		if (instance == null)
			instance = this as T;
	}
}
