using UnityEngine;
using Data;

/// <summary>
/// A list item of the objective screen: a pack's name, whether all its levels are perfect, and the
/// free label.
/// </summary>
public class ObjectiveWidgetHandler : MonoBehaviour, IHandlerBase, IWidget {

	Package data;
	bool isFree;

	[SerializeField, HideInInspector]
	tk2dTextMesh packageName;

	[SerializeField, HideInInspector]
	tk2dTextMesh state;

	[SerializeField, HideInInspector]
	GameObject icon_free;

	public void SetData(Package _data, bool _isFree) {
		PriveLio.Diagnostics.Debugger.Assert(_data != null);
		data = _data;
		isFree = _isFree;
		DoDataExchange();
	}

	#region HandlerBase

	public void DoDataExchange() {
		packageName.text = data.display;
		packageName.Commit();

		state.text = data.levelTables.IsPerfect() ? "Perfect" : string.Format("{0}/{1}", data.record.countPerfect, data.levelTables.levels.Length);
		state.Commit();

		icon_free.SetActive(isFree);
	}

	#endregion
}
