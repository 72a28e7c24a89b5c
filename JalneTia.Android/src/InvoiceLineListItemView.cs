/*
 * Shows one invoice line as a reusable list row: item code, description, the quantity-and-price
 * caption and a currency-formatted amount, each bound one way to a text slot of the row. OnBind
 * and OnUnbind both go through the InvoiceLine setter, which replaces all of the row's bindings at
 * once.
 */
using Android.Content;
using Android.Util;
using Microsoft.Maui.Controls.Internals;

namespace JalneTia
{
    public class InvoiceLineListItemView : ListMessageView
    {
        private InvoiceLineEntity _invoiceLine;
        public InvoiceLineEntity InvoiceLine
        {
            get
            {
                return _invoiceLine;
            }
            set
            {
                // Assigning the same line again is skipped. Otherwise the old bindings are cleared
                // first so the previous line stops driving this row, and a null value leaves the
                // row with no bindings.
                if (_invoiceLine == value)
                {
                    return;
                }
                _invoiceLine = value;
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add(nameof(TitleText), value, nameof(InvoiceLineEntity.ItemCode), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(SubTitleText), value, nameof(InvoiceLineEntity.Description), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(DetailText), value, nameof(InvoiceLineEntity.QuantityAndPriceCaption), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(CountText), value, nameof(InvoiceLineEntity.Amount), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
                }

                RaisePropertyChanged(nameof(InvoiceLine));
            }
        }

        public InvoiceLineListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public InvoiceLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor takes a handle to an existing Java object, the form the Android runtime
        /// uses when it wraps one.
        /// </summary>
        protected InvoiceLineListItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public InvoiceLineListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // The item must be an InvoiceLineEntity; any other type makes the cast throw.
            InvoiceLine = (InvoiceLineEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null first drops this row's bindings before the base class finishes
            // unbinding.
            InvoiceLine = null;
            base.OnUnbind();
        }
    }
}
