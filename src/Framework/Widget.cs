using UnityEngine;

/// <summary>
/// Makes widgets from the prefab named after their handler type.
/// </summary>
public static class Widget {
	public static T Create<T>() where T : Component {
		GameObject prefab = Resources.Load(typeof(T).Name, typeof(GameObject)) as GameObject;
		GameObject obj = (GameObject)Object.Instantiate(prefab);
		return obj.GetComponent<T>();
	}
}
