/*
 * Renders one supplier row in a status-style list. When the base list view hands it a
 * SupplierEntity, Bind wires four text slots and a status badge to that entity's properties
 * through LegacyBindings. The four constructors only pass through to the base class, including the
 * JNI-handle constructor that Xamarin.Android uses to re-wrap an existing native view.
 */
using Android.Content;
using Android.Util;
using System;

namespace JalneTia
{
    public class InvoiceSupplierListItemView : ListStatusView<SupplierEntity>
    {
        #region constructor

        public InvoiceSupplierListItemView(Context context) : base(context)
        {
        }

        public InvoiceSupplierListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected InvoiceSupplierListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public InvoiceSupplierListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        #endregion

        #region protected methods

        protected override void Bind(SupplierEntity item)
        {
            LegacyBindings.Add("TitleText", item, nameof(item.SupplierName));
            LegacyBindings.Add("SubTitleText", item, nameof(item.Contact));
            LegacyBindings.Add("DetailText", item, nameof(item.FormattedPhysicalAddress));
            LegacyBindings.Add("CountText", item, nameof(item.PhoneNumber));
            // The badge is bound one way to ShowCISBadge. The converter also gets a lambda that
            // returns the same item, so it can reach the whole entity and not only the bound
            // value.
            LegacyBindings.Add("StatusBadge", item, nameof(item.ShowCISBadge), LegacyBindingMode.OneWay, new CISContactToBadgePropertiesConverter(() => item));
        }

        #endregion
    }
}
