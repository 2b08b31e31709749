using System;
using System.Collections.Generic;

namespace UnityThreading
{
	public class Dispatcher
	{
		#region Variables

		[ThreadStatic]
		private static Dispatcher current;

		private Queue<TaskBase> taskQueue = new Queue<TaskBase>();

		#endregion

		#region Properties

		/// <summary>
		/// The dispatcher of the calling thread, made on first use.
		/// </summary>
		public static Dispatcher Current
		{
			get
			{
				if (current == null)
					current = new Dispatcher();
				return current;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Queues a task; it runs when this dispatcher processes its queue.
		/// </summary>
		public void AddTask(TaskBase task)
		{
			lock (this.taskQueue)
				this.taskQueue.Enqueue(task);
		}

		/// <summary>
		/// Runs every queued task on the calling thread, in the order they were added.
		/// </summary>
		public void ProcessTasks()
		{
			while (true)
			{
				TaskBase task;
				lock (this.taskQueue)
				{
					if (this.taskQueue.Count == 0)
						return;
					task = this.taskQueue.Dequeue();
				}
				task.Run();
			}
		}
		#endregion
	}
}
