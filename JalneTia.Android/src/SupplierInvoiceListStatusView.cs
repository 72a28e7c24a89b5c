/*
 * Binds a supplier invoice's number caption, supplier name, currency-formatted total and status
 * badge one-way onto a status list row; Bind is overridable so other rows can add bindings after
 * these.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
	public class SupplierInvoiceListStatusView : ListStatusView<SupplierInvoiceEntity>
	{
		protected override void Bind(SupplierInvoiceEntity item)
		{
		    Bindings.Add("TitleText", item, "FullInvoiceNumberFallbackCaption", BindingMode.OneWay);
            Bindings.Add("SubTitleText", item, "Supplier.SupplierName", BindingMode.OneWay);
			Bindings.Add("CountText", item, "Total", BindingMode.OneWay, new CurrencyToStringTypeConverter());
			// The badge converter gets a delegate to the whole invoice, so the badge can depend on
			// more than the Status value.
			Bindings.Add("StatusBadge", item, "Status", BindingMode.OneWay, new SupplierInvoiceStatusToBadgePropertiesConverter(() => item));
		}

        public SupplierInvoiceListStatusView(Context context) : base(context)
		{
		}

        public SupplierInvoiceListStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

        protected SupplierInvoiceListStatusView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

        public SupplierInvoiceListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}
	}
}
