/*
 * Lets any thread queue work to run on Unity's main thread. Enqueue adds a delegate under a lock,
 * and Update drains the queue each frame, starting a coroutine for each enqueued IEnumerator. The
 * queue is static, so every instance shares it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher :Singleton<UnityMainThreadDispatcher> {

	private static readonly Queue<Action> _executionQueue = new Queue<Action>();

	public void Update() {
			lock (_executionQueue) {
				while (_executionQueue.Count > 0) {
					_executionQueue.Dequeue().Invoke();
				}
			}
	}

		/// <summary>
		/// Locks the queue and adds the IEnumerator to the queue
		/// </summary>
		/// <param name="action">IEnumerator function that will be executed from the main thread.</param>
		public void Enqueue(IEnumerator action) {
			lock (_executionQueue) {
				_executionQueue.Enqueue (() => {
					StartCoroutine (action);
				});
			}
		}
		
		/// <summary>
		/// Locks the queue and adds the Action to the queue
		/// </summary>
		/// <param name="action">function that will be executed from the main thread.</param>
		public void Enqueue(Action action)
		{
			// Plain actions are wrapped in a coroutine, and that coroutine runs the action at once
			// when Update starts it.
			Enqueue(ActionWrapper(action));
		}
		IEnumerator ActionWrapper(Action a)
		{
			a();
			yield return null;
		}

}
