/*
 * Shows a page comment in the text mesh on this object and can also move the object. SetData
 * writes the comment text and applies the position only when isSetPosition is true. The name
 * argument is only checked by an assert. The data-exchange hook does nothing.
 */
using UnityEngine;

public class PageCommentWidgetHandler : MonoBehaviour, IHandlerBase, IWidget {

	/// <summary>
	///  초기화
	/// </summary>
	public void SetData(string pageComment, string name, Vector3 position, bool isSetPosition = false) {
		// The asserts only flag empty input while debugging; a null comment is still turned into
		// an empty string before it is shown.
		PriveLio.Diagnostics.Debugger.Assert(!string.IsNullOrEmpty(pageComment));
		PriveLio.Diagnostics.Debugger.Assert(!string.IsNullOrEmpty(name));
		PriveLio.Diagnostics.Debugger.Assert(true);
		// ---------------------------------------------
		#region set data
		// ---------------------------------------------
		if (pageComment == null)
			pageComment = string.Empty;
		
		// Both GetComponent calls fetch the same tk2dTextMesh, which must be on this object.
		// Commit rebuilds the mesh with the new text.
		GetComponent<tk2dTextMesh>().text = pageComment;
		GetComponent<tk2dTextMesh>().Commit();
		// ---------------------------------------------
		#endregion

		// ---------------------------------------------
		#region set pos
		// ---------------------------------------------
		if(isSetPosition) {
			// When isSetPosition is false, position is ignored and the widget stays where it is.
			transform.localPosition = position;
		}
		// ---------------------------------------------
		#endregion
	}
	
	#region HandlerBase

	public void DoDataExchange() {
	}

	#endregion
}
