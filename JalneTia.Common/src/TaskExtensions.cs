using System;
using System.Threading.Tasks;

namespace JalneTia
{
	public static class TaskExtensions
	{
		/// <summary>
		/// Continue on the main thread without an await.
		/// </summary>
		public static Task ContinueWithOnMainThread(this Task continuationTask, Action action)
		{
			return continuationTask.ContinueWith((task) =>
			{
				// The continuation runs after completion, fault or cancellation alike. Any
				// exception from the antecedent is not observed here.
				ServiceManager.ThreadingService.InvokeOnMainThread(() => action.Invoke());
			});
		}

		/// <summary>
		/// Continue on the main thread without an await.
		/// </summary>
		public static Task ContinueWithOnMainThread<T>(this Task<T> continuationTask, Action<Task<T>> action)
		{
			return continuationTask.ContinueWith((task) =>
			{
				// The original task is passed in, so the action must check its status before
				// reading Result.
				ServiceManager.ThreadingService.InvokeOnMainThread(() => action.Invoke(continuationTask));
			});
		}
	}
}
