/*
 * PowerUI callback delegates for animation completion, UI events, ready image and text packages,
 * SPA frame progress, timers and document title changes, plus camera and input mode enums.
 */
namespace PowerUI
{
	public delegate void AnimationCompleted(UIAnimation animation);

	public enum CameraMode
	{
		Perspective,
		Orthographic,
	}

	public delegate void EventHandler(UIEvent uiEvent);

	public enum InputMode
	{
		Physics,
		Screen,
		None,
	}

	public enum InputType
	{
		Text,
		Radio,
		Checkbox,
		Password,
		VScroll,
		HScroll,
		Submit,
		Button,
		Hidden,
	}

	public delegate void OnImageReady(ImagePackage package);

	public delegate void OnSPAProgress(int frameID, SPAInstance instance);

	public delegate void OnTextReady(TextPackage package);

	public delegate void OnUITimer();

	public delegate void TitleChange(Document document);
}
