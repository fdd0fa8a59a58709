/*
 * Places a widget at a local position given through SetData. Its data-exchange hook does nothing.
 */
using UnityEngine;

public class DotWidgetHandler : MonoBehaviour, IHandlerBase, IWidget {

	/// <summary>
	///  초기화
	/// </summary>
	public void SetData(Vector3 position) {
		PriveLio.Diagnostics.Debugger.Assert(true);
		// ---------------------------------------------
		#region set pos
		// ---------------------------------------------
		transform.localPosition = position;
		// ---------------------------------------------
		#endregion
	}
	
	#region HandlerBase

	public void DoDataExchange() {
	}

	#endregion
}
