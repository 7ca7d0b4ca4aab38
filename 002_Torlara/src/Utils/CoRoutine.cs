/*
 * Runs an IEnumerator on its own GameObject through a CoroutineExecutor. Create names the object
 * with a counter-based id and can start it at once. When execution finishes, Stop tears down the
 * executor and the optional callback fires.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace Torlara.Utils
{
	internal class CoRoutine
	{
		/// <summary>
		/// Is shared by all instances and rises in both the constructor and Create; the first
		/// instance gets the count after both, which is id 2.
		/// </summary>
		private static int coRoutineCount = 0;
		
		public CoRoutine ()
		{
			coRoutineCount++;
		}
		
		public void LazyCreate (IEnumerator method, string executorName, bool autoExecute = true)
		{
			Create (method, executorName, autoExecute);
		}
		
		private void Create (IEnumerator method, string executorName = "", bool autoExecute = true)
		{
			coRoutineCount++;
			id = coRoutineCount;
			this.executorName = "CoroutineExec: " + executorName + " (" + id + ")";
			executor = new GameObject (this.executorName).AddComponent<CoroutineExecutor>();
			executor.SetCoroutineMethod (method);
			
			if (autoExecute)
			{
				Start (null);
			}
		}
		
		private CoroutineExecutor executor;
		private bool running;
		private string executorName;
		private int id;
		
		override public string ToString ()
		{
			return new StringBuilder()
			.Append ("CoRoutine ID : ")
			.Append (id.ToString ())
			.Append ("Executor Object name : ")
			.Append (executorName)
			.Append ("Running : ")
			.Append (running.ToString ()).ToString ();
		}
		
		public void Start (Action<bool> completed = null)
		{
			// Returns silently before Create or after Stop, so a CoRoutine runs at most once.
			if (executor == null)
			{
				return;
			}
			running = true;
			executor.Execute(delegate(bool onDone)
			{
				// Stop runs before the callback, so the executor is already released when
				// completed(true) is called; the executor's own flag is not passed on.
				Stop ();
				if (completed != null)
				{
					completed(true);
				}
			});
		}
		
		public void Stop ()
		{
			running = false;
			if (executor != null)
			{
				executor.Terminate ();
				executor = null;
			}
		}
	}
}
