/*
 * Kinds of local notification, with Default first and JobTimer for job timers.
 */
namespace Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

public enum LocalNotificationType
{
    Default,
    JobTimer
}
