/*
 * Payload-free message for a network error of no more specific kind.
 */
namespace Mellatra.Core.Application.Messaging.Models.Network;

public class GenericErrorNetworkMessage : BaseMessage;
