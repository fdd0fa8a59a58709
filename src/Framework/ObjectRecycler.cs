using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of a prefab. A copy is free while it is deactivated.
/// </summary>
[Serializable]
public class ObjectRecycler {
	public GameObject prefab;

	GameObject parent;
	List<GameObject> pool;

	public void Init() {
		Init(null);
	}

	/// <summary>
	/// Empties the pool; new copies are made under the parent (none: at the top level).
	/// </summary>
	public void Init(GameObject parent) {
		this.parent = parent;
		pool = new List<GameObject>();
	}

	/// <summary>
	/// A free copy, activated; a new one when none is free.
	/// </summary>
	public GameObject nextFree {
		get {
			if (pool == null)
				pool = new List<GameObject>();
			pool.RemoveAll(obj => obj == null);
			GameObject free = pool.Find(obj => !obj.activeSelf);
			if (free == null) {
				free = (GameObject)UnityEngine.Object.Instantiate(prefab);
				if (parent != null)
					free.transform.parent = parent.transform;
				pool.Add(free);
			}
			free.SetActive(true);
			return free;
		}
	}

	public void freeAll() {
		if (pool == null)
			return;
		foreach (GameObject obj in pool) {
			if (obj != null)
				obj.SetActive(false);
		}
	}
}
