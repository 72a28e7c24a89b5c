/*
 * A pick list of addresses that, when an item is chosen, replaces a chosen GeoAddress with the
 * result of asking it for updated details. Every constructor, including the one taking a Java
 * handle, runs the same initialization, so each instance gets this handler once.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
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

        protected AddressSearchablePickList(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public AddressSearchablePickList(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            
            Initialize();
        }

        private void Initialize()
        {
            OnItemSelected += async selectedItem => {
                if (!(selectedItem is GeoAddress geoAddress)) {
                    return;
                }

                // The handler is async, so SelectedItem is replaced only after the await finishes;
                // items that are not a GeoAddress are ignored by this handler.
                SelectedItem = await geoAddress.GetUpdatedGeoAddress();
            };
        }
    }
}
