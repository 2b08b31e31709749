using System;
using System.Collections;

namespace UnityThreading
{
	public class Task : TaskBase
	{
		#region Variables

		private Action action;

		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the Task class.
		/// </summary>
		/// <param name="action">Action to execute</param>
		public Task(Action action)
		{
			this.action = action;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Do your work. This method is called from the task thread.
		/// </summary>
		protected override IEnumerator Do()
		{
			// The action runs to completion inside this one call.
			this.action();

			// Null is returned because there is no enumerator to step through.
			return null;
		}
		#endregion
	}
}
