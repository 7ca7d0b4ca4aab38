/*
 * Holds one IEnumerator from SetCoroutineMethod; Execute runs it as a nested coroutine and then
 * calls completed with true, while Terminate stops it first, so completed is never called, and
 * destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Torlara.Utils
{
	internal class CoroutineExecutor : MonoBehaviour
	{
		private IEnumerator method;

		public void SetCoroutineMethod (IEnumerator method)
		{
			this.method = method;
		}

		public void Execute (Action<bool> completed)
		{
			StartCoroutine (Run (completed));
		}

		private IEnumerator Run (Action<bool> completed)
		{
			yield return method;
			completed (true);
		}

		public void Terminate ()
		{
			StopAllCoroutines ();
			Destroy (gameObject);
		}
	}
}
