/*
 * Message reporting whether the on-screen keyboard is now shown.
 */
namespace Mellatra.Core.Application.Messaging.Models.Utilities;

public class KeyboardNotificationMessage : BaseMessage
{
    public bool KeyboardShown { get; set; }
}
