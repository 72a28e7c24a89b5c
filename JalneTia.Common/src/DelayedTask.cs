using System;
using System.Threading;

namespace JalneTia
{
	/// <summary>
	/// This class provides an implementation of a delayed task that runs on a background thread out of the box.
	/// </summary>
	public class DelayedTask
	{
		#region Properties

		/// <summary>
		/// Gets or sets an action that should be taken when the task is invoked.
		/// </summary>
		public Action<DelayedTask> Action { get; set; }

		/// <summary>
		/// Gets or sets the delay before the task should be invoked.
		/// </summary>
		public TimeSpan Delay { get; set; }

		/// <summary>
		/// Gets or sets whether the task should be invoked on the UI thread.
		/// </summary>
		public bool InvokeOnUIThread { get; set; }

		/// <summary>
		/// Gets or sets the user state associated with the task, which can be any object.
		/// </summary>
		public object UserState { get; set; }

		/// <summary>
		/// Gets a value that indicates if the task was cancelled.
		/// </summary>
		public bool IsCancelled { get; private set; }

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="DelayedTask"/> class.
		/// </summary>
		public DelayedTask()
		{
			InvokeOnUIThread = false;
			IsCancelled = false;
		}

		/// <summary>
		/// Starts this task.
		/// </summary>
		public void Start()
		{
			// Each task gets its own thread, which is blocked in Sleep for the whole delay.
			var thread = new Thread(DoStart);
			thread.Start();
		}

		/// <summary>
		/// Cancels this task.
		/// </summary>
		/// <remarks>
		/// It is not possible to stop a already running task. The <see cref="Cancel"/> method is provided
		/// so that a consumer task could do a check to see if it should carry on with its work. <see cref="Cancel"/>
		/// needs to be called before the <see cref="Delay"/> ends, otherwise it will not have any effect.
		/// </remarks>
		public void Cancel()
		{
			IsCancelled = true;
		}

		private void DoStart()
		{
			Thread.Sleep(Delay);
			// Cancellation is checked only once, right after the delay. Cancelling after this
			// point has no effect.
			if (IsCancelled)
			{
				return;
			}

			if (InvokeOnUIThread)
			{
				ServiceManager.ThreadingService.InvokeOnMainThread(() => Action(this));
				return;
			}

			Action(this);
		}

		/// <summary>
		/// Start a new <see cref="DelayedTask"/> that invokes the <see cref="Action{DelayedTask}"/> after the specified <see cref="TimeSpan"/>.
		/// </summary>
		public static DelayedTask StartNew(Action<DelayedTask> action, TimeSpan delay)
		{
			// This overload invokes on the UI thread, unlike the constructor default of false.
			return StartNew(action, delay, true, null);
		}

		/// <summary>
		/// Start a new <see cref="DelayedTask"/> that invokes the <see cref="Action{DelayedTask}"/> after the specified <see cref="TimeSpan"/>.
		/// </summary>
		public static DelayedTask StartNew(Action<DelayedTask> action, TimeSpan delay, bool invokeOnUIThread)
		{
			return StartNew(action, delay, invokeOnUIThread, null);
		}

		/// <summary>
		/// Start a new <see cref="DelayedTask"/> that invokes the <see cref="Action{DelayedTask}"/> after the specified <see cref="TimeSpan"/>.
		/// </summary>
		public static DelayedTask StartNew(Action<DelayedTask> action, TimeSpan delay, bool invokeOnUIThread, object userState)
		{
			var task = new DelayedTask
			{
				Action = action,
				Delay = delay,
				InvokeOnUIThread = invokeOnUIThread,
				UserState = userState
			};
			task.Start();
			return task;
		}
	}
}
