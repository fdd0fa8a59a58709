/// <summary>
/// 游戏Overlay层回调(mobile only)
/// </summary>
public interface IUIOverlay : IHandlerBase
{
	void OnEnterUIOverlay(object param);
	void OnLeaveUIOverlay();
}
