/// <summary>
/// 游戏场景层回调
/// </summary>
public interface IGameScene : IHandlerBase
{
	/// <summary>
	/// Entering receives a caller-defined parameter, while leaving takes none.
	/// </summary>
	void OnEnterScene(object param);
	void OnLeaveScene();
}
