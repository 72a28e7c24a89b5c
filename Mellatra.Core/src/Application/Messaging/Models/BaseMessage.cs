/*
 * Empty base that marks a class as an IMessage for the messaging service.
 */
using Mellatra.Core.Application.Messaging.Models.Interfaces;

namespace Mellatra.Core.Application.Messaging.Models
{
    public abstract class BaseMessage : IMessage;
}
