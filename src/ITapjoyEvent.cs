/// <summary>
/// 从Tapjoy获得信息时的回调逻辑
/// </summary>
public interface ITapjoyEvent
{
	/// <summary>
	/// Called after a sent event succeeds, with content availability.
	/// </summary>
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);	
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);	
}
