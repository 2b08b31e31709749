using System;
using System.Collections;
using System.Threading;

namespace UnityThreading
{
	public abstract class ThreadBase
	{
		#region Variables

		private Dispatcher targetDispatcher;
		private Thread thread;
		private volatile bool hasEnded;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the ThreadBase class.
		/// </summary>
		/// <param name="targetDispatcher">The parent that runs the tasks this thread yields</param>
		/// <param name="autoStartThread">Start the thread at once</param>
		protected ThreadBase(Dispatcher targetDispatcher, bool autoStartThread)
		{
			this.targetDispatcher = targetDispatcher;
			if (autoStartThread)
				this.Start();
		}
		#endregion

		#region Properties

		/// <summary>
		/// True once the enumerator of Do is stepped through.
		/// </summary>
		public bool HasEnded
		{
			get { return this.hasEnded; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Starts the work on a thread of its own.
		/// </summary>
		public void Start()
		{
			this.thread = new Thread(this.DoInternal);
			this.thread.IsBackground = true;
			this.thread.Start();
		}

		/// <summary>
		/// Do your work. This method is called from the thread.
		/// </summary>
		protected abstract IEnumerator Do();

		private void DoInternal()
		{
			IEnumerator enumerator = this.Do();
			while (enumerator != null && enumerator.MoveNext())
			{
				// A yielded task runs on the parent dispatcher's thread; this thread goes on after it.
				TaskBase task = enumerator.Current as TaskBase;
				if (task != null)
				{
					this.targetDispatcher.AddTask(task);
					task.Wait();
				}
			}
			this.hasEnded = true;
		}
		#endregion
	}
}
