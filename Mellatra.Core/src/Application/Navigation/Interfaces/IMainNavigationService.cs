/*
 * Supplies the main and sub menu items for navigation, and clears them.
 */
using System.Collections.Generic;
using Microsoft.Maui.Platform;

namespace Mellatra.Core.Application.Navigation.Interfaces;

public interface IMainNavigationService
{
    IEnumerable<INavigationMenuItem> MainMenuItems { get; }
    IEnumerable<INavigationMenuItem> SubMenuItems { get; }
    void ClearMenuItems();
}
