/*
 * Sent through the messaging service, carrying badge counts keyed by navigation page.
 */
using Mellatra.Core.Application.Messaging.Models;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace Mellatra.Core.Application.Badges.Messages;

public class BadgeUpdateMessage : BaseMessage
{
    public Dictionary<PageNavigationKey, int> Badges { get; set; }
}
