/*
 * Thread-pool callback that casts its queued state back to an Action and runs it.
 */
using Android.Content;
using System;

namespace JalneTia
{
    public partial class MonoDroidThreadingService
    {
        private static void ThreadCallback(object state)
        {
            var action = (Action)state;
            action();
        }
    }
}
