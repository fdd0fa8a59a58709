/// <summary>
/// 游戏Overlay层回调(mobile only)
/// </summary>
public interface IUIOverlay : IHandlerBase
{
	/// <summary>
	/// Implementers must match these exact method names, "Overay" spelling included.
	/// </summary>
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}
