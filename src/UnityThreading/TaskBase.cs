using System;
using System.Collections;
using System.Threading;

namespace UnityThreading
{
	public abstract class TaskBase
	{
		#region Variables

		private ManualResetEvent endedEvent = new ManualResetEvent(false);

		#endregion

		#region Properties

		/// <summary>
		/// True once Do has returned and the enumerator it gave, if any, is stepped through.
		/// </summary>
		public bool HasEnded
		{
			get { return this.endedEvent.WaitOne(0); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Do your work. This method is called from the thread of the dispatcher that runs the task.
		/// </summary>
		protected abstract IEnumerator Do();

		/// <summary>
		/// Runs Do and steps through what it returns; a null return ends the task at once.
		/// </summary>
		internal void Run()
		{
			IEnumerator enumerator = this.Do();
			while (enumerator != null && enumerator.MoveNext())
			{
			}
			this.endedEvent.Set();
		}

		/// <summary>
		/// Blocks until the task has ended.
		/// </summary>
		public void Wait()
		{
			this.endedEvent.WaitOne();
		}
		#endregion
	}
}
