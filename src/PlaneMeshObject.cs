using UnityEngine;

/// <summary>
/// A flat coloured quad (cell backgrounds, edge lines, popup panels). There is no renderer here, so
/// the values are only kept: the renderer's enabled state is what shows a cell as covered.
/// </summary>
public class PlaneMeshObject : MonoBehaviour {
	public Color color = Color.white;
	public Rect region;

	public void BuildMesh() {
	}
}
