/*
 * Binds a purchase order's number, supplier name, description, currency-formatted total and status
 * badge one-way onto a status list row. If ShowIsSentToSupplier is true when Bind runs, Bind also
 * binds the sent-to-supplier flag to the extra detail text through a converter.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Mellatra.Client.Framework;

namespace JalneTia
{
	public class PurchaseListStatusView : ListStatusView<PurchaseOrderEntity>
	{
        #region Properties

        /// <summary>
        /// Only Bind reads this, so it must be set before the row is bound; changing it later
        /// neither adds nor removes the extra binding.
        /// </summary>
        public bool ShowIsSentToSupplier { get; set; }

        #endregion
        protected override void Bind(PurchaseOrderEntity item)
        {
            Bindings.Add("TitleText", item, "PurchaseOrderNumber", BindingMode.OneWay);
            Bindings.Add("SubTitleText", item, "Supplier.SupplierName", BindingMode.OneWay);
            Bindings.Add("DetailText", item, "Description", BindingMode.OneWay);
            Bindings.Add("CountText", item, "Total", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            Bindings.Add("StatusBadge", item, "Status", BindingMode.OneWay, new PurchaseOrderStatusToBadgePropertiesConverter());

            if (ShowIsSentToSupplier)
                Bindings.Add("ExtraDetailText", item, "IsSentToSupplier", BindingMode.OneWay, new IsSentToStringConverter());
        }

        public PurchaseListStatusView(Context context) : base(context){}

        public PurchaseListStatusView(Context context, IAttributeSet attrs) : base(context, attrs){}

        protected PurchaseListStatusView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer){}

        public PurchaseListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle){}
	}
}
