/*
 * Stores the item type and index path of a RecyclerView row. Its click handler reads these fields
 * when clicked, so a reassigned IndexPath is reported.
 */
using System;
using Android.Views;

using AndroidX.RecyclerView.Widget;

namespace JalneTia;

public class SectionItemViewHolder : RecyclerView.ViewHolder
{
    public ItemType ItemType;

    public IndexPath IndexPath;

    public SectionItemViewHolder(View itemView, ItemType itemType, Action<ItemType, View, IndexPath> onItemClick)
        : base(itemView)
    {
        ItemType = itemType;

        itemView.Click += (sender, args) => onItemClick?.Invoke(ItemType, base.ItemView, IndexPath);
    }
}
