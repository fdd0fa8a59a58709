using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene manager's rules, on tiny screens: a root named as the screen with a handler that
/// records its calls, and a Camera child.
/// </summary>
public class SceneTests
{
	public class TestScreen : MonoBehaviour, IGameScene, IPopupWnd, IUIOverlay
	{
		/// <summary>
		/// One static list holds the calls of all screens, so their order across screens is kept.
		/// </summary>
		public static List<string> log = new List<string>();

		void Note(string call) { log.Add(gameObject.name + ":" + call); }
		public void DoDataExchange() { Note("data"); }
		/// <summary>
		/// A null param adds nothing, so ChangeTo("A", 0f) logs "A:enter " with a trailing space.
		/// </summary>
		public void OnEnterScene(object param) { Note("enter " + param); }
		public void OnLeaveScene() { Note("leave"); }
		public void OnEnterPopup(object param) { Note("enter " + param); }
		public void OnLeavePopup() { Note("leave"); }
		public void OnEnterUIOverlay(object param) { Note("enter " + param); }
		public void OnLeaveUIOverlay() { Note("leave"); }
	}

	/// <summary>
	/// The loader is installed after TestGame.Fresh, which puts static fields back to their first
	/// values. The log is read after that reset, so the caller holds the same list the screens
	/// write to.
	/// </summary>
	static List<string> Fresh()
	{
		TestGame.Fresh();
		TestScreen.log.Clear();
		Engine.sceneLoader = name => {
			var root = new GameObject(name);
			root.AddComponent<TestScreen>();
			// The camera is a child of the root, where CameraOn looks for it through
			// Scene.FindCameraForObject.
			new GameObject("Camera").AddComponent<Camera>().transform.parent = root.transform;
		};
		return TestScreen.log;
	}

	static bool CameraOn(string screen)
	{
		return Scene.FindCameraForObject(GameObject.Find(screen)).enabled;
	}

	[Fact]
	public void ChangeAndBackFollowTheHistoryAndBackIsFalseAtTheRoot()
	{
		var log = Fresh();
		Scene.ChangeTo("A", 0f);
		Scene.ChangeTo("B", "p");
		Engine.Run(0.5f);
		Assert.Equal(new[] { "A:data", "A:enter ", "A:leave", "B:data", "B:enter p" }, log);
		Assert.Equal("B", Scene.CurrentSceneName());

		// Two backs in a row land two screens back; the one between is not entered.
		Scene.ChangeTo("C", null);
		Engine.Run(0.5f);
		log.Clear();
		Assert.True(Scene.Back(0.5f));
		Assert.True(Scene.Back(0.5f));
		Engine.Run(0.6f);
		Assert.Equal(new[] { "C:leave", "A:data", "A:enter " }, log);
		Assert.False(Scene.Back(0.5f));

		// A change with a time is a root change: nothing to go back to.
		Scene.ChangeTo("B");
		Engine.Run(0.5f);
		Scene.ChangeTo("C", 0f);
		Assert.Equal("C", Scene.CurrentSceneName());
		Assert.False(Scene.Back());
	}

	[Fact]
	public void PopupsStackAndTheCloseCallbackRunsAfterOnLeavePopup()
	{
		var log = Fresh();
		// With overlap off, a second popup is not loaded while the first is open, as the Find on
		// P2 checks.
		Scene.allowOverLap = false;
		Scene.ChangeTo("S", 0f);
		var closed = new List<string>();
		// The callback copies the last log entry at the moment it runs, so "P1:leave" shows that
		// OnLeavePopup ran first.
		Scene.ShowPopup("P1", 1, result => closed.Add(log[log.Count - 1]));
		Scene.ShowPopup("P2", 2, null);
		Assert.Null(GameObject.Find("P2"));
		Assert.True(CameraOn("P1"));
		Assert.False(CameraOn("S"));

		// Closing P1 calls back after its OnLeavePopup, then shows P2, which waited.
		Scene.ClosePopup();
		Assert.Equal(new[] { "P1:leave" }, closed);
		Assert.Equal(new[] { "P2:data", "P2:enter 2" }, log.GetRange(log.Count - 2, 2));
		Assert.Null(GameObject.Find("P1"));
		Assert.True(CameraOn("P2"));
		Assert.False(CameraOn("S"));

		Scene.ClosePopup();
		Assert.False(Scene.IsPopupOpen());
		Assert.True(CameraOn("S"));
	}

	[Fact]
	public void OverlaysTakeInputWithTheSceneButNotUnderAPopup()
	{
		var log = Fresh();
		Scene.ChangeTo("S", 0f);
		Scene.ShowOverlay("O", "title");
		Assert.Equal(new[] { "O:data", "O:enter title" }, log.GetRange(log.Count - 2, 2));
		Assert.True(CameraOn("O"));
		Assert.True(CameraOn("S"));

		Scene.ShowPopup("P");
		Assert.False(CameraOn("O"));
		Assert.True(CameraOn("P"));
		Scene.ClosePopup();
		Assert.True(CameraOn("O"));

		Scene.CloseOverlay("O");
		Assert.Equal("O:leave", log[log.Count - 1]);
		Assert.Null(GameObject.Find("O"));
	}

	[Fact]
	public void InputIsHeldDuringAChangeWhileLockedAndOnABlockedCamera()
	{
		Fresh();
		Scene.ChangeTo("A", 0f);
		int downs = 0;
		InputManager.onMouseDown += position => downs++;

		Scene.ChangeTo("B");
		Assert.True(Scene.IsBlocked);
		Assert.False(CameraOn("A"));
		Engine.Run(0.5f);
		Assert.False(Scene.IsBlocked);
		Assert.True(CameraOn("B"));

		Input.SetMouse(Vector3.zero, true);
		Engine.Frame();
		Assert.Equal(1, downs);

		// Locked: no input events and no way back.
		Scene.Lock();
		// The release and second press would make a new mouse down if input were passed on, so the
		// count of one shows that the lock held it.
		Input.SetMouse(Vector3.zero, false);
		Engine.Frame();
		Input.SetMouse(Vector3.zero, true);
		Engine.Frame();
		Assert.Equal(1, downs);
		Assert.False(Scene.Back());
		Scene.Unlock();

		var lines = TestGame.Capture();
		Scene.BlockWithMsg("Loading");
		// BlockWithMsg writes its message with "..." added, and Capture collects it.
		Assert.Contains("Loading...", lines);
		Assert.True(Scene.IsBlocked);
		Assert.False(CameraOn("B"));
		Scene.UnBlock(Scene.SceneCamera);
		Assert.True(CameraOn("B"));
		Assert.True(Scene.Back());
	}
}
