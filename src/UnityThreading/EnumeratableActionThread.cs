using System;
using System.Collections;

namespace UnityThreading
{
	public class EnumeratableActionThread : ThreadBase
	{
		#region Variables

		/// <summary>
		/// The function receives the running thread itself as its argument.
		/// </summary>
		private Func<ThreadBase, IEnumerator> enumeratableAction;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the EnumeratableActionThread class.
		/// The Dispatcher.Current value is used as parent.
		/// The task is automatically started.
		/// </summary>
		/// <param name="enumeratableAction">Action to execute</param>
		public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction)
			: this(enumeratableAction, true)
		{
		}
		/// <summary>
		/// Initializes a new instance of the EnumeratableActionThread class.
		/// The Dispatcher.Current value is used as parent.
		/// </summary>
		/// <param name="enumeratableAction">Action to execute</param>
		public EnumeratableActionThread(Func<ThreadBase, IEnumerator> enumeratableAction, bool autoStartThread)
			: base(Dispatcher.Current, false)
		{
			this.enumeratableAction = enumeratableAction;

			// Start is called only after the action is stored, so Do never sees an unset field.
			// Pass false to start later by hand.
			if (autoStartThread)
				this.Start();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Do your work. This method is called from the task thread.
		/// </summary>
		protected override IEnumerator Do()
		{
			// The enumerator the action returns is what this thread steps through.
			return this.enumeratableAction(this);
		}
		#endregion
	}
}
