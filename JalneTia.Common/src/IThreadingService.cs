/*
 * Abstracts running actions on a new or main thread, and sleeping for milliseconds.
 */
using System;

namespace JalneTia
{
    public interface IThreadingService
    {
        void InvokeOnNewThread(Action action);
        void InvokeOnMainThread(Action action);
        void BeginInvokeOnMainThread(Action action);
        void Sleep(int milliseconds);
    }
}
