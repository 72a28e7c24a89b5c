// Stand-in for CommunityToolkit.Maui.Markup.LeftToRight: Left/Right as horizontal options for
// left-to-right layouts.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup.LeftToRight
{
    public static class ViewExtensions
    {
        public static TView Left<TView>(this TView view) where TView : View { view.HorizontalOptions = LayoutOptions.Start; return view; }
        public static TView Right<TView>(this TView view) where TView : View { view.HorizontalOptions = LayoutOptions.End; return view; }
    }
}
