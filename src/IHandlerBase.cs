/// <summary>
/// Window中所有弹窗层的转接基础接口
/// </summary>
public interface IHandlerBase
{
	/// <summary>
	/// Shared base contract for scene, popup and overlay handlers.
	/// </summary>
	void DoDataExchange();
}
