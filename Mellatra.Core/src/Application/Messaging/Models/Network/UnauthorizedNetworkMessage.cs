/*
 * Payload-free message signalling an unauthorized network response.
 */
namespace Mellatra.Core.Application.Messaging.Models.Network;

public class UnauthorizedNetworkMessage : BaseMessage;
