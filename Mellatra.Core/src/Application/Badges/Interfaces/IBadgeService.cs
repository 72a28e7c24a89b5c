/*
 * Keeps per-page badge counts keyed by navigation key, exposing them as the whole dictionary, as
 * numbers and as display strings.
 */
using System.Collections.Generic;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace Mellatra.Core.Application.Badges.Interfaces;

public interface IBadgeService
{
    Dictionary<PageNavigationKey, int> Badges { get; }
    
    void SetBadgeCount(PageNavigationKey navigationKey, int count);
    int GetBadgeCount(PageNavigationKey navigationKey);
    string GetBadgeCountString(PageNavigationKey navigationKey);
}
