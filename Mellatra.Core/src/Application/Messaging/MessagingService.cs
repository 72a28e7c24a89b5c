/*
 * Wraps the toolkit's shared WeakReferenceMessenger so that callers can subscribe, unsubscribe and
 * send IMessage types by class. The default instance is global and holds subscribers weakly, so a
 * subscriber that never unsubscribes is still dropped once it is collected.
 */
using CommunityToolkit.Mvvm.Messaging;

using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Interfaces;

namespace Mellatra.Core.Application.Messaging
{
    public class MessagingService : IMessagingService
    {
        private readonly IMessenger _messenger;
        
        public MessagingService()
        {
            _messenger = WeakReferenceMessenger.Default;
        }

        public void Subscribe<TMessage>(
            object subscriber, 
            Action<TMessage>? handler) where TMessage : class, IMessage
        {
            // A null handler still registers the subscriber but ignores every delivery.
            _messenger.Register<TMessage>(subscriber, (_, message) => handler?.Invoke(message));
        }

        public void Unsubscribe<TMessage>(object subscriber) where TMessage : class, IMessage
        {
            _messenger.Unregister<TMessage>(subscriber);
        }

        public void Send<TMessage>(TMessage message) where TMessage : class, IMessage
        {
            _messenger.Send(message);
        }
    }
}
