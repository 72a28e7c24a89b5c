using System;
using System.Threading;
using System.Threading.Tasks;
using JalneTia.Presentation.UserInterfaces.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Runs the queued page transitions one after another: each function starts only when the one
    /// queued before it has finished, so pushes, pops and modals never overlap.
    /// </summary>
    public class PageQueueService : IPageQueueService
    {
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

        public async Task Enqueue(Func<Task> func)
        {
            await _gate.WaitAsync();
            try
            {
                await func();
            }
            finally
            {
                _gate.Release();
            }
        }
    }
}
