/*
 * Shows one invoice payment as a reusable list row. The payment date is the title, the payment
 * method's description the subtitle, the payment reference the detail, and the amount appears in
 * currency format. OnBind and OnUnbind both go through the InvoicePayment setter, which clears and
 * rebuilds the row's one-way bindings.
 */
using Android.Content;
using Android.Util;
using Microsoft.Maui.Controls.Internals;

namespace JalneTia
{
    public class InvoicePaymentListItemView : ListMessageView
    {
        private InvoicePaymentEntity _invoicePayment;
        public InvoicePaymentEntity InvoicePayment
        {
            get
            {
                return _invoicePayment;
            }
            set
            {
                // Assigning the same payment again is ignored. Otherwise the old bindings are
                // removed before the new ones are added, and null leaves the row unbound.
                if (_invoicePayment == value)
                {
                    return;
                }
                _invoicePayment = value;
                LegacyBindings.Clear();

                if (value != null)
                {
                    // The date uses the converter built with no format argument, unlike the
                    // ShortDate converter used for note rows.
                    LegacyBindings.Add(nameof(TitleText), value, nameof(InvoicePaymentEntity.PaymentDate), LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter());
                    // This nested path evaluates to "InvoicePaymentMethod.Description", so the
                    // subtitle shows the method's description rather than the method entity.
                    var invoicePaymentMethodBinding = $"{nameof(InvoicePaymentEntity.InvoicePaymentMethod)}.{nameof(InvoicePaymentMethodEntity.Description)}";
                    LegacyBindings.Add(nameof(SubTitleText), value, invoicePaymentMethodBinding, LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(DetailText), value, nameof(InvoicePaymentEntity.PaymentRef), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(CountText), value, nameof(InvoicePaymentEntity.Amount), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
                }

                RaisePropertyChanged(nameof(InvoicePayment));
            }
        }

        public InvoicePaymentListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public InvoicePaymentListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected InvoicePaymentListItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public InvoicePaymentListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // The cast throws unless the item is an InvoicePaymentEntity.
            InvoicePayment = (InvoicePaymentEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null first drops this row's bindings before the base class finishes
            // unbinding.
            InvoicePayment = null;
            base.OnUnbind();
        }
    }
}
