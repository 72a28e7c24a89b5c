// Stands in for MAUI's Android tab bar of a TabbedPage (the part of Controls' TabbedPageManager that the net10.0 package
// leaves out): when a host shows the page it gets its handler, whose platform view is the page's pager, and a
// BottomNavigationView with one item per child page (the item id is the page's index) in a fragment of the app's tabLayout
// container beside the pager, the shown page's item selected. A tapped item shows its page and the page shown follows to
// the bar; the pager's first layout selects the shown page's item again, which re-selects it (as ViewPager2's first page
// selection does).
using System.Runtime.CompilerServices;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.BottomNavigation;
using Microsoft.Maui.Platform;
using AView = Android.Views.View;

namespace Microsoft.Maui.Controls.Platform
{
    public static class TabbedPageManager
    {
        static readonly ConditionalWeakTable<TabbedPage, BottomNavigationView> Bars = new ConditionalWeakTable<TabbedPage, BottomNavigationView>();
        static readonly ConditionalWeakTable<TabbedPage, BottomNavigationView> LaidOut = new ConditionalWeakTable<TabbedPage, BottomNavigationView>();

        /// <summary>The page's tab bar, once shown.</summary>
        public static BottomNavigationView TabBar(TabbedPage page) => Bars.TryGetValue(page, out var bar) ? bar : null;

        /// <summary>Shows the page's tab bar: the first call makes the page's handler and the bar, the next lays the pager out.
        /// True while there was something to do.</summary>
        public static bool Show(TabbedPage page, IMauiContext context)
        {
            if (TabBar(page) is not { } bar)
            {
                var pager = (AView)page.ToHandler(context).PlatformView;
                bar = new BottomNavigationView(context.Context);
                for (var i = 0; i < page.Children.Count; i++)
                    bar.Menu.Add(0, i, i, page.Children[i].Title);
                bar.SelectedItemId = page.Children.IndexOf(page.CurrentPage);
                bar.ItemSelected += (_, e) => page.CurrentPage = page.Children[e.Item.ItemId];
                page.CurrentPageChanged += (_, _) =>
                {
                    var shown = page.Children.IndexOf(page.CurrentPage);
                    if (bar.SelectedItemId != shown)
                        bar.SelectedItemId = shown;
                };
                var holder = new FragmentContainerView(context.Context) { Id = global::Android.Content.Res.ResourceTable.GetIdentifier("tabLayout", "id") };
                holder.AddView(bar);
                holder.Fragment = new Fragment { View = bar };
                var root = new LinearLayout(context.Context) { Orientation = global::Android.Widget.Orientation.Vertical };
                root.AddView(pager);
                root.AddView(holder);
                Bars.Add(page, bar);
                return true;
            }
            if (!LaidOut.TryAdd(page, bar))
                return false;
            bar.SelectedItemId = page.Children.IndexOf(page.CurrentPage);
            return true;
        }
    }
}
