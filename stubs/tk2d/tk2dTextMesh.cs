// Stand-in for 2D Toolkit (tk2dTextMesh, tk2dCamera): Commit writes the shown text to the console.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;

	public void Commit() {
		Engine.Show(this, text);
	}

	// One unit a character: x = the longest line, y = the number of lines.
	public Vector2 GetMeshDimensionsForString(string str) {
		string[] lines = str.Split('\n');
		int width = 0;
		foreach (string line in lines) {
			if (line.Length > width) width = line.Length;
		}
		return new Vector2(width, lines.Length);
	}
}

public class tk2dCamera : MonoBehaviour {
}
