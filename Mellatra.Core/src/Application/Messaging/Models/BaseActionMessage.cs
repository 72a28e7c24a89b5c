/*
 * Base for messages that carry a reference-type value through the toolkit's ValueChangedMessage
 * while still counting as an IMessage.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

using Mellatra.Core.Application.Messaging.Models.Interfaces;

namespace Mellatra.Core.Application.Messaging.Models
{
    public abstract class BaseActionMessage<T>(T value) : ValueChangedMessage<T>(value), IMessage where T : class;    
}
