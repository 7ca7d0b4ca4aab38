using System.Collections;
using UnityEngine;

namespace Torlara.Utils
{
	// Runs a routine as a coroutine on one hidden host object kept across scenes.
	internal class Task
	{
		private class TaskHost : MonoBehaviour {}

		private static TaskHost host;
		private IEnumerator routine;
		private bool stopped;

		public bool Running { get; private set; }

		public Task (IEnumerator routine, bool autoStart)
		{
			this.routine = routine;
			if (autoStart)
			{
				Start ();
			}
		}

		public void Start ()
		{
			if (Running)
			{
				return;
			}
			if (host == null)
			{
				GameObject go = new GameObject ("TorlaraTaskHost");
				Object.DontDestroyOnLoad (go);
				host = go.AddComponent<TaskHost> ();
			}
			Running = true;
			stopped = false;
			host.StartCoroutine (Run ());
		}

		public void Stop ()
		{
			stopped = true;
			Running = false;
		}

		// Stop() from inside the routine takes effect before its yielded value is waited on.
		private IEnumerator Run ()
		{
			while (!stopped && routine.MoveNext () && !stopped)
			{
				yield return routine.Current;
			}
			Running = false;
		}
	}
}
