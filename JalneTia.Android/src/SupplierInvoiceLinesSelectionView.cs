/*
 * Supplier invoice line row with a checkbox image on its right. Each item click flips IsChecked,
 * and every real change redraws the image and raises a property-changed event that the selection
 * list's binding can observe. Bind ties the title, subtitle, detail and count texts to the line's
 * code, description, quantity-and-price caption and amount.
 */
using Android.Content;
using Android.Util;
using Android.Views;

using AndroidX.Core.Content;


using JalneTia.Common;

namespace JalneTia
{
	public class SupplierInvoiceLinesSelectionView : ListStatusView<SupplierInvoiceLineEntity>
	{
		private bool _isChecked;

		public bool IsChecked
		{
			get => _isChecked;
			set
			{
				// Setting the same value does nothing, which keeps a bound selection from echoing
				// changes back and forth.
				if (_isChecked == value)
				{
					return;
				}

				_isChecked = value;
				UpdateRightItemAccessoryType();
				RaisePropertyChanged(nameof(IsChecked));
			}
		}

		/// <summary>
		/// A non-clickable row always shows the read-only unchecked image, whatever IsChecked
		/// holds.
		/// </summary>
		private void UpdateRightItemAccessoryType()
		{
			if (IsClickable)
			{
				RightAccessoryImage = ContextCompat.GetDrawable(Context, _isChecked ? Resource.Drawable.D_checkbox_on : Resource.Drawable.D_checkbox_off);
			}
			else
			{
				RightAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.D_checkbox_readonly_off);
			}
		}

		protected override void OnItemClick()
		{
			IsChecked = !IsChecked;
		}

		public SupplierInvoiceLinesSelectionView(Context context) : base(context)
		{
			// Drawing the image here gives a fresh row its unchecked box before any value is set.
			UpdateRightItemAccessoryType();
		}

		protected override void Bind(SupplierInvoiceLineEntity item)
		{
			LegacyBindings.Add("TitleText", item, "ItemCode");
			LegacyBindings.Add("SubTitleText", item, "Description", LegacyBindingMode.OneWay);
			LegacyBindings.Add("DetailText", item, "QuantityAndPriceCaption", LegacyBindingMode.OneWay);
			// The amount is formatted as currency by the converter.
			LegacyBindings.Add("CountText", item, "Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
		}
	}
}
