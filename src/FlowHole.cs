using System;
using System.Collections.Generic;
using UnityEngine;
using Data;

/// <summary>
/// A dot on the board: one end of a flow, or the dummy dot on top of a cell shared by several
/// flows. It keeps the path drawn from it. Lives on a recycled prefab, so its state is not
/// serialized.
/// </summary>
public class FlowHole : MonoBehaviour {
	public tk2dSprite sprite;
	public tk2dTextMesh label;

	[NonSerialized] public Cell cell;
	[NonSerialized] public int flowIndex;
	[NonSerialized] public FlowHole pairHole;
	[NonSerialized] public Color color;
	[NonSerialized] public PuzzleData.Path path;

	public void Init() {
		cell = null;
		pairHole = null;
		path = new PuzzleData.Path();
		StopAnimation();
	}

	/// <summary>
	/// Places the hole on its cell. The second hole of a flow gets the first as beforeHole and the
	/// two become each other's pair; a hole given no beforeHole stays unpaired until then. The flow
	/// count and the dummy's number are not needed here.
	/// </summary>
	public void SetData(Cell cell, int flowIndex, int flowCount, FlowHole beforeHole, int dummyIndex = 0) {
		this.cell = cell;
		this.flowIndex = flowIndex;
		color = Const.FlowColors[flowIndex];
		pairHole = beforeHole;
		if (null != beforeHole) {
			beforeHole.pairHole = this;
		}
		sprite.color = color;
		transform.localPosition = cell.transform.localPosition + Vector3.back;
		transform.localScale = Vector3.one;
	}

	public void SetLabel(int flowIndex, bool showLabel) {
		ShowLabel((flowIndex + 1).ToString(), showLabel);
	}

	public void SetLabel(List<int> flowIndexes, bool showLabel) {
		ShowLabel(string.Join(",", flowIndexes.ConvertAll(i => (i + 1).ToString())), showLabel);
	}

	void ShowLabel(string text, bool showLabel) {
		label.text = text;
		label.renderer.enabled = showLabel;
		if (showLabel) {
			label.Commit();
		}
	}

	/// <summary>
	/// Cuts the path at index: the cells from there on are hidden and no longer belong to this hole.
	/// </summary>
	public void PathCutOff(int index) {
		path.InvalidatePath(false, index);
		path.InitItem(index, this);
		for (int i = index; i < path.Count; i++) {
			if (path[i].listStartHole.Count == 0) {
				path[i].bg.renderer.enabled = false;
			}
		}
		path.Trim(index);
	}

	public bool IsConnected(FlowHole other) {
		return null != other && 1 < path.Count && path.endCell == other.cell;
	}

	public void StartAnimation() {
		InvokeRepeating("Blink", 0.25f, 0.25f);
	}

	public void StopAnimation() {
		CancelInvoke("Blink");
		sprite.renderer.enabled = true;
	}

	void Blink() {
		sprite.renderer.enabled = !sprite.renderer.enabled;
	}
}
