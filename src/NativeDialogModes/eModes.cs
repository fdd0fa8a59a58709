namespace NativeDialogModes
{
	/// <summary>
	/// 调起原生功能的方式
	/// </summary>
	public enum eModes
	{
		//  调起iOS原生Webview手机版(在UnityView上监听bounds和requsetdata)
		WEBVIEW_DIALOG_MODE = 0,
		// Android分享App切换功能 监听Pause状态
		FAST_APP_SWITCH_SHARE_DIALOG = 1
	}
}
