using System;
using System.Threading.Tasks;

namespace JalneTia.Presentation.UserInterfaces.Interfaces
{
    /// <summary>
    /// Page queue service.
    /// </summary>
    public interface IPageQueueService
    {
        /// <summary>
        /// Enqueue a function.
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        Task Enqueue(Func<Task> func);
    }
}
