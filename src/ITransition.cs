/*
 * Contract for a named scene transition run as a coroutine, calling back on leaving and entering.
 */
using System;
using System.Collections;

/// <summary>
/// 场景切换效果接口
/// </summary>
public interface ITransition
{
	string Name { get; }
	IEnumerator ShowTransitionEffect(float duration, Action onDidLeaveScene, Action onDidEnterScene);
}
