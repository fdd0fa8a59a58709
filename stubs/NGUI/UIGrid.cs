// Stand-in for NGUI (UIGrid): lays its active children out in cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;

	// Vertical: x = 0, y = -i * cellHeight; Horizontal: x = i * cellWidth, y = 0 (local, z kept).
	public void Reposition() {
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < list.Count; i++) {
			Vector3 pos = list[i].localPosition;
			if (arrangement == Arrangement.Vertical) {
				pos.x = 0f;
				pos.y = -i * cellHeight;
			}
			else {
				pos.x = i * cellWidth;
				pos.y = 0f;
			}
			list[i].localPosition = pos;
		}
	}
}
