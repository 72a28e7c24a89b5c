/*
 * Payload-free network message; its type alone tells subscribers what happened.
 */
namespace Mellatra.Core.Application.Messaging.Models.Network;

public class DeviceVerificationRequiredNetworkMessage : BaseMessage;
