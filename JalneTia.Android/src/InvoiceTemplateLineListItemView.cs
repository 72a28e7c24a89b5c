/*
 * Shows one invoice template line as a list row. When the list binds an item, the
 * InvoiceTemplateLine setter replaces the row's bindings, so item code, description, the
 * quantity-and-price caption and the currency-formatted amount follow that line. Unbinding sets
 * the line to null, which drops those bindings.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class InvoiceTemplateLineListItemView : ListMessageView
    {
        InvoiceTemplateLineEntity _invoiceTemplateLine;
        public InvoiceTemplateLineEntity InvoiceTemplateLine
        {
            get => _invoiceTemplateLine;
            set
            {
                // Setting the same line again does nothing: bindings are not rebuilt and no change
                // is raised.
                if (_invoiceTemplateLine == value) return;
                _invoiceTemplateLine = value;

                // Rows are reused for other items, so the bindings to the previous line are
                // removed before new ones are added. With null, the row is left with no bindings.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add(nameof(TitleText), value, nameof(InvoiceTemplateLineEntity.ItemCode), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(SubTitleText), value, nameof(InvoiceTemplateLineEntity.Description), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(DetailText), value, nameof(InvoiceTemplateLineEntity.QuantityAndPriceCaption), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(CountText), value, nameof(InvoiceTemplateLineEntity.Amount), converter: new CurrencyToStringTypeConverter());
                }

                RaisePropertyChanged(nameof(InvoiceTemplateLine));
            }
        }

        /// <inheritdoc />
        public InvoiceTemplateLineListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <inheritdoc />
        public InvoiceTemplateLineListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <inheritdoc />
        protected InvoiceTemplateLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <inheritdoc />
        public InvoiceTemplateLineListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <inheritdoc />
        protected override void OnBind(object item)
        {
            // The item is cast directly, so anything other than an InvoiceTemplateLineEntity
            // throws an InvalidCastException.
            InvoiceTemplateLine = (InvoiceTemplateLineEntity)item;
        }

        /// <inheritdoc />
        protected override void OnUnbind()
        {
            // Clearing the line first removes its bindings before the base class unbinds.
            InvoiceTemplateLine = null;
            base.OnUnbind();
        }
    }
}
