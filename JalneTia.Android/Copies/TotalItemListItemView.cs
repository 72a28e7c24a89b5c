/*
 * Displays a read-only total row: a caption label and a currency-formatted amount. Both are bound
 * one-way to the TotalItem assigned on bind, and the bindings are cleared on unbind.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
	public class TotalItemListItemView : ListLabelledTextView
	{
		private TotalItem _totalItem;

		public TotalItem TotalItem
		{
			get
			{
				return _totalItem;
			}
			set
			{
				// Reassigning the same total is a no-op and raises no change notification.
				if (_totalItem == value)
					return;

				_totalItem = value;

				Bindings.Clear();
				if (value != null)
				{
					Bindings.Add(nameof(LabelText), value, nameof(TotalItem.Caption), BindingMode.OneWay);
					// The amount goes through CurrencyToStringTypeConverter, so the row shows
					// formatted currency instead of the raw number.
					Bindings.Add(nameof(Text), value, nameof(TotalItem.Amount), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
				}
				RaisePropertyChanged(nameof(TotalItem));
			}
		}

		public TotalItemListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public TotalItemListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected TotalItemListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public TotalItemListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			// The row is disabled because totals are read-only.
			IsEnabled = false;

			// GetDimensionPixelSize already returns pixels, so the size is applied in Px units to
			// avoid scaling it twice.
			TextViewText.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.FontSizeSmall));
			TextViewText.SetTextColor(ColorHelper.CountTextColor);
		}

		protected override void OnBind(object item)
		{
			TotalItem = (TotalItem)item;
		}

		protected override void OnUnbind()
		{
			TotalItem = null;

			base.OnUnbind();
		}
	}
}
