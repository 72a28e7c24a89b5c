/*
 * Extends the supplier invoice row with a left accessory image that reflects the invoice's
 * CopiedToCost value. Each constructor calls Init, which installs an image view limited to 14 dp
 * in both directions. Bind applies the base bindings first and then adds the accessory image
 * binding.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
	public class JobSupplierInvoiceListStatusView : SupplierInvoiceListStatusView
	{
		protected override void Bind(SupplierInvoiceEntity item)
		{
			base.Bind(item);

			// The converter receives a delegate that returns the bound invoice, so it can use the
			// whole invoice and not only the CopiedToCost value.
			Bindings.Add("LeftAccessoryImage", item, "CopiedToCost", BindingMode.OneWay, new SupplierInvoiceLinesCopiedToJobStatusConverter(Context, () => item));
		}

		public JobSupplierInvoiceListStatusView(Context context) : base(context)
		{
			Init();
		}

		public JobSupplierInvoiceListStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init();
		}

		protected JobSupplierInvoiceListStatusView(IntPtr javaReference, JniHandleOwnership transfer)
		   : base(javaReference, transfer)
		{
			Init();
		}

		public JobSupplierInvoiceListStatusView(Context context, IAttributeSet attrs, int defStyle)
		   : base(context, attrs, defStyle)
		{
			Init();
		}

		void Init()
		{
			LeftAccessoryView = new ImageView(Context).Action(imageView =>
															  {
                                                                  imageView.SetScaleType(ImageView.ScaleType.CenterInside);
                                                                  imageView.SetMaxHeight(Context.DipsToPixels(14));
                                                                  imageView.SetMaxWidth(Context.DipsToPixels(14));
															  });
		}
	}
}
