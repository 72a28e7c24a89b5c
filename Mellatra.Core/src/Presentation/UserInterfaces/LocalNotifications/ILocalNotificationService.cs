/*
 * Sends a local notification of a given type and returns it, receives one, and deletes one by
 * string id.
 */
namespace Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

public interface ILocalNotificationService
{
    LocalNotification SendLocalNotification(LocalNotificationType type, string title, string message);

    void ReceiveLocalNotification(LocalNotification localNotification);

    void DeleteLocalNotification(string id);
}
