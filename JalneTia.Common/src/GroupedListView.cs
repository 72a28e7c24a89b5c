/*
 * A Xamarin.Forms list view that always groups its items and recycles cells. It uses full-width
 * iOS separators, fixed separator and background colours, and rows of varying height. Each group
 * header is a GroupSectionHeader whose Title is bound to the group's SectionTitle.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JalneTia
{
	public class GroupedListView : Xamarin.Forms.ListView
	{
		public GroupedListView () : base(ListViewCachingStrategy.RecycleElement)
		{
			IsGroupingEnabled = true;
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.ListView.SetSeparatorStyle(this, SeparatorStyle.FullWidth);
			SeparatorColor = Color.FromHex (StyleHelper.Aluminium);
			BackgroundColor = Color.FromHex (StyleHelper.White);
			HasUnevenRows = true;

			GroupHeaderTemplate = new DataTemplate (() => {
				var grid = new GroupSectionHeader { BindingContext = GroupDisplayBinding };
				grid.SetBinding (GroupSectionHeader.TitleProperty, "SectionTitle");
				return grid;
			});
		}
	}
}
