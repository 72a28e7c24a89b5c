using System.Collections.Generic;
using Mellatra.Core.Application.Navigation.Interfaces;

namespace Mellatra.Core.Application.Navigation;

/// <summary>
/// Navigation group that is itself the list of its items, so it can be bound directly as a grouped
/// collection.
/// </summary>
public class GroupedNavigationMenuItem : List<INavigationMenuItem>
{
    /// <summary>
    /// The title of the group menu item
    /// </summary>
    public string GroupTitle { get; }

    public GroupedNavigationMenuItem(string groupTitle)
    {
        GroupTitle = groupTitle;
    }
}
