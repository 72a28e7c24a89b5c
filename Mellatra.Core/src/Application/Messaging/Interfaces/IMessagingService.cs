/*
 * Publish-subscribe messaging where handlers are registered and removed per subscriber object and
 * message type, and Send publishes a message of that type.
 */
using Mellatra.Core.Application.Messaging.Models.Interfaces;

namespace Mellatra.Core.Application.Messaging.Interfaces;

public interface IMessagingService
{
    void Subscribe<TMessage>(object subscriber, Action<TMessage> handler)
        where TMessage : class, IMessage;
    void Unsubscribe<TMessage>(object subscriber) where TMessage : class, IMessage;
    void Send<TMessage>(TMessage message) where TMessage : class, IMessage;
}
