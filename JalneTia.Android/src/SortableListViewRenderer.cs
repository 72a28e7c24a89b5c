/*
 * Wires a SortableListView to a native Android ListView. The mapper rebuilds the adapter whenever
 * ItemsSource or EditMode is mapped, and a subscription to the source's CollectionChanged rebuilds
 * it after each change. Reordering takes two steps that share _pickedUpPosition: a long press in
 * edit mode records a row, and the next tap moves that item to the tapped row's index in
 * ItemsSource.
 */
using System.Collections;
using System.Collections.Specialized;
using Android.Widget;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using AListView = Android.Widget.ListView;

namespace JalneTia;

/// <summary>
/// Android list for SortableListView: one row per item of ItemsSource. While EditMode is on a long
/// press picks a row up and the row it is dropped on takes it, moving the item inside ItemsSource;
/// outside edit mode a tap is raised as the list's ItemTapped.
/// </summary>
public class SortableListViewRenderer : ViewHandler<SortableListView, AListView>
{
    public static IPropertyMapper<SortableListView, SortableListViewRenderer> Mapper = new PropertyMapper<SortableListView, SortableListViewRenderer>(ViewMapper)
    {
        [nameof(SortableListView.ItemsSource)] = MapItemsSource,
        [nameof(SortableListView.EditMode)] = MapEditMode,
    };

    /// <summary>
    /// Index of the row picked up by a long press, or InvalidPosition when no row is picked up. It
    /// is cleared by the next tap in edit mode and by every EditMode mapping.
    /// </summary>
    private int _pickedUpPosition = AdapterView.InvalidPosition;

    public SortableListViewRenderer() : base(Mapper)
    {
    }

    protected override AListView CreatePlatformView() => new AListView(MauiContext.Context);

    protected override void ConnectHandler(AListView platformView)
    {
        base.ConnectHandler(platformView);

        platformView.ItemLongClick += OnItemLongClick;
        platformView.ItemClick += OnItemClick;
    }

    protected override void DisconnectHandler(AListView platformView)
    {
        platformView.ItemLongClick -= OnItemLongClick;
        platformView.ItemClick -= OnItemClick;
        if (VirtualView?.ItemsSource is INotifyCollectionChanged collection)
        {
            collection.CollectionChanged -= OnItemsChanged;
        }

        base.DisconnectHandler(platformView);
    }

    private static void MapItemsSource(SortableListViewRenderer handler, SortableListView listView)
    {
        if (listView.ItemsSource is INotifyCollectionChanged collection)
        {
            // Unsubscribing first stops a repeated mapping of the same collection from adding a
            // second handler, which would rebuild the rows twice per change.
            collection.CollectionChanged -= handler.OnItemsChanged;
            collection.CollectionChanged += handler.OnItemsChanged;
        }

        handler.UpdateRows();
    }

    // Leaving edit mode drops whatever row was picked up.
    private static void MapEditMode(SortableListViewRenderer handler, SortableListView listView)
    {
        handler._pickedUpPosition = AdapterView.InvalidPosition;
        handler.UpdateRows();
    }

    private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => UpdateRows();

    private void UpdateRows()
    {
        // A row's text is the item's Title when it implements ISortableListItem, otherwise its
        // ToString. A null source gives an empty list, so the adapter is still replaced.
        var items = VirtualView?.ItemsSource?.Cast<object>().Select(item => (object)((item as ISortableListItem)?.Title ?? item?.ToString())).ToList() ?? new List<object>();
        PlatformView.Adapter = new ArrayAdapter(PlatformView.Context, Android.Resource.Layout.SimpleListItem1, items);
    }

    private void OnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
    {
        // The long press is consumed only in edit mode; outside it the list's own handling goes
        // on.
        e.Handled = VirtualView.EditMode;
        if (VirtualView.EditMode)
        {
            _pickedUpPosition = e.Position;
        }
    }

    private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
    {
        if (!VirtualView.EditMode)
        {
            VirtualView.NotifyRowTapped(e.Position, null);
            return;
        }

        // If no row is picked up, or the source is not an IList that can be reordered in place,
        // the tap does nothing.
        if (_pickedUpPosition == AdapterView.InvalidPosition || VirtualView.ItemsSource is not IList list)
        {
            return;
        }

        var from = _pickedUpPosition;
        // The pick is cleared before the move, so each long press allows one move. Tapping the
        // picked row itself just drops it.
        _pickedUpPosition = AdapterView.InvalidPosition;
        if (from == e.Position)
        {
            return;
        }

        // Example: with items A,B,C,D, pick position 1 (B) and tap 3. Removing B gives A,C,D, and
        // inserting at 3 gives A,C,D,B, so the item lands at the tapped index in the new order.
        var moved = list[from];
        list.RemoveAt(from);
        list.Insert(e.Position, moved);
    }
}
