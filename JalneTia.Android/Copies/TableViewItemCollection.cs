/*
 * Holds a section's row views and calls the section's NotifyItemsChanged after every insert,
 * remove, replace and clear, so the section learns of each change once the collection already
 * holds its new contents.
 */
using System.Collections.ObjectModel;
using Android.Views;

namespace JalneTia
{
	public class TableViewItemCollection : Collection<View>
	{
		private TableViewSection _section;

		#region Constructors

		public TableViewItemCollection(TableViewSection section)
		{
			_section = section;
		}

		#endregion


		protected override void InsertItem(int index, View item)
		{
			base.InsertItem(index, item);
			_section.NotifyItemsChanged();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			_section.NotifyItemsChanged();
		}

		protected override void SetItem(int index, View item)
		{
			base.SetItem(index, item);
			_section.NotifyItemsChanged();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			_section.NotifyItemsChanged();
		}
	}
}
