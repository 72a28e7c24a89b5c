namespace Mellatra.Core.Application.Messaging.Models.Interfaces;

/// <summary>
/// Marks a type that can be sent through IMessagingService.
/// </summary>
public interface IMessage;
