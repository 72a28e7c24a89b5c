/*
 * List row that displays one supplier invoice line. Setting SupplierInvoiceLine replaces all of
 * the row's bindings with ones for the new line, and OnBind and OnUnbind set and clear that
 * property as the row is reused for different items.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
	public class SupplierInvoiceLineListItemView : ListMessageView
	{
		private SupplierInvoiceLineEntity _supplierSupplierInvoiceLine;

		public SupplierInvoiceLineEntity SupplierInvoiceLine
		{
			get
			{
				return _supplierSupplierInvoiceLine;
			}
			set
			{
				// Assigning the same line again returns early, keeping the existing bindings and
				// skipping the change notification.
				if (_supplierSupplierInvoiceLine == value)
				{
					return;
				}

				_supplierSupplierInvoiceLine = value;
				// Bindings and the accessory image from the previous line are dropped first, so a
				// reused row never shows stale values; a null line leaves the row unbound.
				Bindings.Clear();
				LeftAccessoryImage = null;

				if (value != null)
				{
					Bindings.Add("TitleText", value, "ItemCode", BindingMode.OneWay);
					Bindings.Add("SubTitleText", value, "Description", BindingMode.OneWay);
					Bindings.Add("DetailText", value, "QuantityAndPriceCaption", BindingMode.OneWay);
					Bindings.Add("CountText", value, "Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
					// The copied-to-cost icon is bound only for invoices linked to a job that were
					// created after a fixed UTC cutoff, converted to database time, or whose state
					// is FullyCopied. Otherwise LeftAccessoryImage stays null from the reset
					// above.
					if (value.SupplierInvoice?.Job != null)
					{
						if (value.SupplierInvoice.CreatedOn > AppContext.Current.UTCDateTimeToDatabaseDateTime(new DateTime(2021, 03, 07, 18, 30, 00, DateTimeKind.Utc)) || value.SupplierInvoice.CopiedToCost == SupplierInvoiceCopiedToCostsState.FullyCopied)
						{
							Bindings.Add("LeftAccessoryImage", value, "CopiedToCost", BindingMode.OneWay, new SupplierInvoiceLineCopiedToJobStatusConverter(Context));
						}
					}
				}

				RaisePropertyChanged("SupplierInvoiceLine");
			}
		}

		public SupplierInvoiceLineListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public SupplierInvoiceLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		/// <summary>
		/// Constructor the Xamarin runtime uses when it wraps an existing Java object.
		/// </summary>
		protected SupplierInvoiceLineListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public SupplierInvoiceLineListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		protected override void OnBind(object item)
		{
			SupplierInvoiceLine = (SupplierInvoiceLineEntity)item;
		}

		protected override void OnUnbind()
		{
			// Clearing the line before the base unbind removes this row's bindings, so the old
			// entity no longer updates it.
			SupplierInvoiceLine = null;
			base.OnUnbind();
		}
	}
}
