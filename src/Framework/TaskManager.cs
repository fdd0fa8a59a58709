using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tasks;

/// <summary>
/// Runs coroutines and delayed actions for code that has no object of its own, and runs queued
/// tasks one after another.
/// </summary>
public class TaskManager : MonoBehaviour {
	static TaskManager runner;

	// The queued tasks, the running one first.
	static List<ITask> tasks;

	static MonoBehaviour Runner {
		get {
			if (runner == null)
				runner = new GameObject("TaskManager").AddComponent<TaskManager>();
			return runner;
		}
	}

	public static new void StartCoroutine(IEnumerator routine) {
		Runner.StartCoroutine(routine);
	}

	public static void DoNextFrame(Action action, int frames) {
		StartCoroutine(CoNextFrame(action, frames));
	}

	public static void DoSecondsAfter(Action action, float seconds) {
		StartCoroutine(CoSecondsAfter(action, seconds));
	}

	/// <summary>
	/// Loads the board's scores once the boards asked for before it are loaded.
	/// </summary>
	public static void SerialLoadScore(UnityEngine.SocialPlatforms.ILeaderboard board, Action<bool> callback) {
		if (tasks == null)
			tasks = new List<ITask>();
		tasks.Add(new LoadScoreTask(board, callback));
		if (tasks.Count == 1)
			Execute(tasks[0]);
	}

	static void Execute(ITask task) {
		task.onComplete += () => {
			tasks.Remove(task);
			if (tasks.Count > 0)
				Execute(tasks[0]);
		};
		task.Execute();
	}

	static IEnumerator CoNextFrame(Action action, int frames) {
		for (int i = 0; i < frames; i++)
			yield return null;
		action();
	}

	static IEnumerator CoSecondsAfter(Action action, float seconds) {
		yield return new WaitForSeconds(seconds);
		action();
	}
}
