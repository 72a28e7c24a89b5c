/*
 * Shows one purchase-order line as a list row. The title is the item code, the subtitle the
 * description, the detail text the quantity-and-price caption, and the count text the amount
 * formatted as currency. The list calls OnBind with the row's item and OnUnbind when the row is
 * released. Both go through the PurchaseOrderLine setter, which swaps the one-way bindings.
 */
using System;
using Android.Content;
using Android.Util;
using JalneTia.Common.Entities;
using JalneTia.Common.Localization;

namespace JalneTia
{
    public class PurchaseOrderLineListItemView : ListMessageView
    {
        private PurchaseOrderLineEntity _purchaseOrderLine;
        public PurchaseOrderLineEntity PurchaseOrderLine
        {
            get => _purchaseOrderLine;
            set
            {
                // Assigning the same line again keeps the bindings and raises no change.
                if (_purchaseOrderLine == value)
                    return;

                _purchaseOrderLine = value;
                // Old bindings are cleared first, so a reused row stops tracking the previous
                // line. A null value leaves the row with no bindings.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, nameof(PurchaseOrderLineEntity.ItemCode), BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, nameof(PurchaseOrderLineEntity.Description), BindingMode.OneWay);
                    Bindings.Add("DetailText", value, nameof(PurchaseOrderLineEntity.QuantityAndPriceCaption), BindingMode.OneWay);
                    Bindings.Add("CountText", value, nameof(PurchaseOrderLineEntity.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
                }
                RaisePropertyChanged(nameof(PurchaseOrderLine));
            }
        }

        public PurchaseOrderLineListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public PurchaseOrderLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected PurchaseOrderLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public PurchaseOrderLineListItemView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {
            Initialize ();
        }

        private void Initialize ()
        {
        }

        protected override void OnBind(object item)
        {
            // The item must be a PurchaseOrderLineEntity, or the cast throws.
            PurchaseOrderLine = (PurchaseOrderLineEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null clears the bindings before the base class finishes unbinding.
            PurchaseOrderLine = null;
            base.OnUnbind();
        }
    }
}
