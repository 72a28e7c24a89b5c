/*
 * Payload-free message telling subscribers to reload their list.
 */
namespace Mellatra.Core.Application.Messaging.Models.Utilities;

public class RefreshListMessage : BaseMessage;
