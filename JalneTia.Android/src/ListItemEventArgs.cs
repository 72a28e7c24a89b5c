using System;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Raised by ListView and TableViewListSection before a row view is made for an item; a handler
    /// names the row's view type, which is then created with the list's context.
    /// </summary>
    public class GetListItemTypeEventArgs : EventArgs
    {
        public GetListItemTypeEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }

        public Type ViewType { get; set; }
    }

    /// <summary>
    /// Raised when a row view is needed for an item and no view type was named; a handler sets View.
    /// </summary>
    public class GetListItemEventArgs : EventArgs
    {
        public GetListItemEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }

        public View View { get; set; }
    }

    /// <summary>
    /// Raised when a row view, new or reused, is to show an item.
    /// </summary>
    public class BindListItemEventArgs : EventArgs
    {
        public BindListItemEventArgs(object item, View view)
        {
            Item = item;
            View = view;
        }

        public object Item { get; private set; }

        public View View { get; private set; }
    }

    /// <summary>
    /// Raised when the row of an item is tapped.
    /// </summary>
    public class ListItemClickEventArgs : EventArgs
    {
        public ListItemClickEventArgs(object item, View view)
        {
            Item = item;
            View = view;
        }

        public object Item { get; private set; }

        public View View { get; private set; }
    }

    /// <summary>
    /// Raised by a table view when one of its rows is tapped; the sections find their item by the view.
    /// </summary>
    public class ListItemViewClickEventArgs : EventArgs
    {
        public ListItemViewClickEventArgs(View view)
        {
            View = view;
        }

        public View View { get; private set; }
    }

    /// <summary>
    /// Raised when the load-more row is tapped; the handler calls Callback once its items are loaded.
    /// </summary>
    public class RequestMoreListItemsEventArgs : EventArgs
    {
        public RequestMoreListItemsEventArgs(Action callback)
        {
            Callback = callback;
        }

        public Action Callback { get; private set; }
    }
}
