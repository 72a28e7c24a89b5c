/*
 * A list row that shows one invoice template line: the item code as the title, the description as
 * the subtitle, the quantity and price caption as the detail, and the amount as currency. The list
 * calls OnBind to assign an entity and OnUnbind to clear it.
 */
using Android.Content;
using Android.Util;
using Java.Interop;
using System;
using Android.Runtime;

namespace JalneTia
{
    public class InvoiceTemplateLineListItemView : ListMessageView
    {
        private InvoiceTemplateLineEntity _invoiceTemplateLine;
        public InvoiceTemplateLineEntity InvoiceTemplateLine
        {
            get
            {
                return _invoiceTemplateLine;
            }
            // Setting the same entity again returns early, so no work is repeated. A new value
            // first clears every binding from the previous entity; null leaves the row unbound.
            // Each binding's lambdas capture the new value.
            set
            {
                if (_invoiceTemplateLine == value) return;
                _invoiceTemplateLine = value;
                
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add("TitleText", () => value, () => value.ItemCode, BindingMode.OneWay);
                    Bindings.Add("SubTitleText", () => value, () => value.Description, BindingMode.OneWay);
                    Bindings.Add("DetailText", () => value, () => value.QuantityAndPriceCaption, BindingMode.OneWay);
                    Bindings.Add("CountText", () => value, () => value.Amount, BindingMode.OneWay, new CurrencyToStringTypeConverter());
                }

                RaisePropertyChanged();
            }
        }

        public InvoiceTemplateLineListItemView(Context context) : base(context) {
            Initialize();
        }

        public InvoiceTemplateLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs) {
            Initialize();
        }

        /// <summary>
        /// The row is built the same way whichever of the four constructors the runtime uses,
        /// including the one that wraps an existing Java handle.
        /// </summary>
        protected InvoiceTemplateLineListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
            Initialize();
        }

        public InvoiceTemplateLineListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
            Initialize();
        }

        private void Initialize()
        {

        }

        /// <summary>
        /// The cast requires the list to pass an InvoiceTemplateLineEntity.
        /// </summary>
        protected override void OnBind(object item)
        {
            InvoiceTemplateLine = (InvoiceTemplateLineEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting the property to null clears this row's bindings before the base class
            // unbinds.
            InvoiceTemplateLine = null;
            base.OnUnbind();
        }
    }
}
