/*
 * Displays a supplier as a list message row by binding its name, contact, formatted physical
 * address and phone number to the row's title, subtitle, detail and count text. OnBind casts each
 * list item to SupplierEntity and assigns it to Supplier, whose setter rebuilds the bindings and
 * raises a change notification.
 */
using System;

using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class SupplierMessageView : ListMessageView
    {
        private SupplierEntity _supplier;

        public SupplierEntity Supplier
        {
            get => _supplier;
            set
            {
                // Assigning the same instance skips both rebinding and the change notification.
                if (_supplier == value)
                {
                    return;
                }
                _supplier = value;

                // Old bindings are cleared first so the previous supplier's updates stop reaching
                // this row. A null supplier leaves the row with no bindings.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, nameof(SupplierEntity.SupplierName), BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, nameof(SupplierEntity.Contact), BindingMode.OneWay);
                    Bindings.Add("DetailText", value, nameof(SupplierEntity.FormattedPhysicalAddress), BindingMode.OneWay);
                    Bindings.Add("CountText", value, nameof(SupplierEntity.PhoneNumber), BindingMode.OneWay);
                }
                RaisePropertyChanged(nameof(Supplier));
            }
        }
        public SupplierMessageView(Context context) : base(context)
        {
            Initialize();
        }

        public SupplierMessageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected SupplierMessageView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SupplierMessageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // The direct cast throws for any item that is not a SupplierEntity. A null item is
            // accepted and clears the bindings.
            Supplier = (SupplierEntity) item;
        }
    }
}
