/// <summary>
/// 弹出层接口
/// </summary>
public interface IPopupWnd : IHandlerBase
{
	/// <summary>
	/// Entering takes an optional parameter object, while leaving takes nothing.
	/// </summary>
	void OnEnterPopup(object param);
	void OnLeavePopup();
}
