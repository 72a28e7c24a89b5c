/*
 * Renders one estimate as a status row: estimate number as title, customer and location caption as
 * subtitle, and last email status as detail. The description, currency-formatted total and a
 * status badge fill the remaining slots. Bind receives the typed estimate from the ListStatusView
 * base and adds one-way bindings; the constructors only pass through to the base.
 */
using System;
using Android.Content;

namespace JalneTia
{
	public class EstimateListStatusView :
		ListStatusView<EstimateEntity>
	{
		#region Overridden Methods

		/// <summary>
		/// Each binding is one-way, because the row only displays estimate data.
		/// </summary>
		protected override void Bind(EstimateEntity item)
		{
			LegacyBindings.Add("TitleText", item, "EstimateNumber", LegacyBindingMode.OneWay);
			LegacyBindings.Add("SubTitleText", item, "CustomerAndCustomerLocationCaption", LegacyBindingMode.OneWay);
			// The email status is converted to text rather than shown as the raw value.
			LegacyBindings.Add("DetailText", item, "LastEmailStatus",
				LegacyBindingMode.OneWay, new EmailStatusToStringConverter());
			LegacyBindings.Add("ExtraDetailText", item, "Description", LegacyBindingMode.OneWay);
			LegacyBindings.Add("CountText", item, "Total",
				LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
			// The status value is turned into badge properties by its converter, not shown as
			// text.
			LegacyBindings.Add("StatusBadge", item, "Status",
				LegacyBindingMode.OneWay, new EstimateStatusToBadgePropertiesConverter());
		}

		#endregion
		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public EstimateListStatusView(Context context) : base(context) { }

		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public EstimateListStatusView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

		protected EstimateListStatusView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public EstimateListStatusView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
	}
}
