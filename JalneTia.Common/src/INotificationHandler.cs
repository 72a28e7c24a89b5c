using System.Threading.Tasks;

namespace JalneTia
{
    public interface INotificationHandler
    {
        /// <summary>
        /// ProcessMellatraNotification is synchronous, unlike the other two methods.
        /// </summary>
        Task ProcessPendingNotificationAsync();
        Task ReceivedNotificationAsync(MellatraNotification mellatraNotification);
        void ProcessMellatraNotification(MellatraNotification mellatraNotification);
    }
}
