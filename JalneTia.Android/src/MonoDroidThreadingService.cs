/*
 * Implements IThreadingService on Android. Background work is queued to the thread pool, and UI
 * work is posted through the main activity's RunOnUiThread.
 */
using Android.App;
using System;
using System.Threading;

namespace JalneTia
{
    public partial class MonoDroidThreadingService : IThreadingService
    {
        private MainActivity _mainActivity;

        public MonoDroidThreadingService(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
        }

        public void InvokeOnNewThread(Action action)
        {
            ThreadPool.QueueUserWorkItem(ThreadCallback, action);
        }

        public void InvokeOnMainThread(Action action)
        {
            _mainActivity.RunOnUiThread(action);
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            // Hops to a pool thread first, so the caller returns at once even when it is already
            // on the UI thread; the action runs later on the UI thread.
            InvokeOnNewThread(() => InvokeOnMainThread(action));
        }

        public void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
    }
}
