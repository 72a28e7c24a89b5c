/*
 * Message describing a tapped local notification: its type plus optional id, title and message
 * text.
 */
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

namespace Mellatra.Core.Application.Messaging.Models.LocalNotifications;

public class LocalNotificationTappedMessage : BaseMessage
{
    public LocalNotificationType Type { get; set; }
    
    public string? Id { get; set; }
    
    public string? Title { get; set; }
    
    public string? Message { get; set; }
}
