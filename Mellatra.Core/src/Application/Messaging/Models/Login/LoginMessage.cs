/*
 * Message reporting whether a login attempt succeeded.
 */
namespace Mellatra.Core.Application.Messaging.Models.Login;

public class LoginMessage : BaseMessage
{
    public bool Success { get; set; }
}
