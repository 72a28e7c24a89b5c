/*
 * Message with no payload; receiving it is the whole signal.
 */
namespace Mellatra.Core.Application.Messaging.Models.Freemium;

public class NavigateToFreemiumTabMessage : BaseMessage;
