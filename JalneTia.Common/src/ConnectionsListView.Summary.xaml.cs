using CommunityToolkit.Maui.Core;

namespace JalneTia;

using Microsoft.Maui.Controls.Shapes;
using SkiaSharp;
using Microsoft.Maui.Controls;

/// <summary>
/// Represents the connections list view.
/// </summary>
public partial class ConnectionsListView : MauiView<ConnectionsListViewModel>
{
}
