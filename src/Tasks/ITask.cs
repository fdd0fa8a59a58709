/*
 * Contract for an executable task that exposes a done state and a completion event.
 */
using System;

namespace Tasks
{
	public interface ITask
	{
		event Action onComplete;
		bool isDone { get; }
		void Execute();
	}
}
