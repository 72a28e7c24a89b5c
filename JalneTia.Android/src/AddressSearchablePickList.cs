/*
 * Picks addresses from a searchable list. Every constructor, including the JNI one, calls
 * Initialize so the selection handler is always attached. When a GeoAddress is chosen, it is
 * swapped for the updated address fetched asynchronously. The Google Places service runs only
 * while the list is on a workspace: pushing starts it and popping stops it.
 */
using Android.Content;
using Android.Util;

namespace JalneTia;

public class AddressSearchablePickList : ListSearchablePickList
{
    public AddressSearchablePickList(Context context, string labelText) : base(context, labelText)
    {
        Initialize();
    }

    public AddressSearchablePickList(Context context) : base(context)
    {
        Initialize();
    }

    public AddressSearchablePickList(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Initialize();
    }

    protected AddressSearchablePickList(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        Initialize();
    }

    public AddressSearchablePickList(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        Initialize();
    }

    private void Initialize()
    {
        OnItemSelected += async selectedItem =>
        {
            // Items that are not GeoAddress values are left as selected, untouched by this
            // handler.
            if (selectedItem is not GeoAddress geoAddress)
            {
                return;
            }

            // SelectedItem is replaced only after the awaited lookup completes.
            SelectedItem = await geoAddress.GetUpdatedGeoAddress();
        };
    }

    public override void PushOnToWorkspace(IWorkspace workspace)
    {
        base.PushOnToWorkspace(workspace);
        AppContext.GetService<IGooglePlacesService>().Start();
    }

    public override void PopFromWorkspace(bool isAnimated)
    {
        base.PopFromWorkspace(isAnimated);
        AppContext.GetService<IGooglePlacesService>().Stop();
    }
}
