/*
 * Holds a titled list of items that shows only the items whose CanView returns true, ordered by
 * SortIndex. Every added item is also kept in a private full list, so CheckForRestrictions can
 * check CanView again later and add or remove visible items.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class FormsSection : List<ListItemInfo>
    {
        public string SectionTitle { get; set; }

        private List<ListItemInfo> _unrestrictedList = new List<ListItemInfo>();


        public FormsSection(string title)
        {
            SectionTitle = title;
        }

        public void CheckForRestrictions()
        {
            foreach (var item in _unrestrictedList)
            {
                if (Contains(item) && item.CanView() == false)
                {
                    Remove(item);
                }
                else if (item.CanView() && Contains(item) == false)
                {
                    AddWithSortOrder(item);
                }
                else
                {
                    // no change
                }
            }
        }

        public void AddItem(ListItemInfo item)
        {
            _unrestrictedList.Add(item);
            if (item.CanView())
                AddWithSortOrder(item);
        }

        public void AddItems(IEnumerable<ListItemInfo> items)
        {
            foreach (var item in items)
            {
                AddItem(item);
            }
        }

        public void RemoveItem(ListItemInfo item)
        {
            _unrestrictedList.Remove(item);
            // The item is removed from the visible list only when CanView is true at this moment.
            if (item.CanView())
                Remove(item);
        }

        private void AddWithSortOrder(ListItemInfo item)
        {
            // Finds the first item with a larger SortIndex and inserts the new item before it, so
            // equal indexes keep the order they were added in. For indexes 1, 3 and 5, adding
            // another 3 gives index 2 and places it after the existing 3. A null SortIndex on
            // either side compares false, so a null-indexed item goes at the end.
            var index = FindIndex(i => i.SortIndex > item.SortIndex);

            if (index >= 0)
                Insert(index, item);
            else
                Add(item);
        }
    }
}
