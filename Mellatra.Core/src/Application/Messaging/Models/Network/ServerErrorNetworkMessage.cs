/*
 * Payload-free message signalling a server error from the network layer.
 */
namespace Mellatra.Core.Application.Messaging.Models.Network;

public class ServerErrorNetworkMessage : BaseMessage;
