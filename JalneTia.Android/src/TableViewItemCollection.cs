/*
 * Keeps a section's list of row views and tells the owning TableViewSection after every insert,
 * remove, replace or clear, so the section can refresh its header and ask its table to lay out
 * again.
 */
using System.Collections.ObjectModel;
using Android.Views;

namespace JalneTia
{
    public class TableViewItemCollection : Collection<View>
    {
        private TableViewSection _section;

        public TableViewItemCollection(TableViewSection section)
        {
            _section = section;
        }

        protected override void InsertItem(int index, View item)
        {
            base.InsertItem(index, item);
            // The section is notified only after the base change, so it sees the new contents.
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
