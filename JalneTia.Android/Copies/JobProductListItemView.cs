/*
 * Shows one job product as a list row. The title is the product code, the subtitle is the
 * cost-incurred date as a short date, the detail is the description and the count is the quantity.
 * The left image shows the invoiced status as a coloured oval. OnBind and OnUnbind both go through
 * the JobProduct setter, which replaces every binding, so a recycled row never keeps showing an
 * earlier item. Every constructor sets only the right arrow accessory.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Graphics;

namespace JalneTia
{
	/// <summary>
	/// Represents a list item view for a JobProduct.
	/// </summary>
	public class JobProductListItemView : ListMessageView
	{
		/// <summary>
		/// The JobProduct.
		/// </summary>
		private JobProductEntity _jobProduct;
		
		/// <summary>
		/// Gets or sets the job product.
		/// </summary>
		/// <value>The JobProduct.</value>
		public JobProductEntity JobProduct {
			get { return _jobProduct; }
			set {
				// Reassigning the same job product returns early, which skips rebuilding the
				// bindings and raising a change notification.
				if (_jobProduct == value) {
					return;
				}

				_jobProduct = value;
				// Bindings are cleared before the new ones are added; a null value leaves the row
				// unbound.
				Bindings.Clear ();

				if (value != null) {
					// The title follows the nested path Product.ProductCode through the job
					// product's product reference.
					Bindings.Add ("TitleText", value, "Product.ProductCode");
					Bindings.Add ("SubTitleText", value, "CostIncurredDate", new DateTimeToStringTypeConverter (DateTimeFormat.ShortDate));
					Bindings.Add ("DetailText", value, "Description");
					Bindings.Add ("CountText", value, "Quantity", new QuantityToStringTypeConverter ());
					// A converter is created for each bound item, but the oval icons are cached
					// per colour in a static dictionary and shared by every row.
					Bindings.Add ("LeftAccessoryImage", value, "InvoicedStatus", new InvoicedStatusToImageConverter (Context));

					// The left area is widened to 25 dips, converted to pixels, to fit the status
					// oval.
					LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels (25);
				}

				RaisePropertyChanged ("JobProduct");
			}
		}

		public JobProductListItemView (Context context) : base (context)
		{
			Initialize ();
		}

		public JobProductListItemView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
		}

		protected JobProductListItemView (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			Initialize ();
		}

		public JobProductListItemView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind (object item)
		{
			JobProduct = (JobProductEntity)item;
		}

		protected override void OnUnbind ()
		{
			// Setting null clears this row's bindings before the base unbind runs.
			JobProduct = null;

			base.OnUnbind ();
		}
	}
}
