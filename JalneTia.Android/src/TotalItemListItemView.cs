/*
 * Shows one labelled total, a caption beside an amount formatted as currency, in a row that is
 * disabled and uses a larger count-coloured text.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class TotalItemListItemView : ListLabelledTextView
	{
		TotalItem _totalItem;

		public TotalItem TotalItem
		{
			get
			{
				return _totalItem;
			}
			set
			{
				// Assigning the same total again is a no-op. Otherwise the old bindings are
				// cleared and rebuilt for the new total.
				if (_totalItem == value)
				{
					return;
				}

				_totalItem = value;

				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("LabelText", value, "Caption");
					// The amount is shown one-way through a currency converter.
					LegacyBindings.Add("Text", value, "Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				}

				RaisePropertyChanged("TotalItem");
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

		void Initialize()
		{
			IsEnabled = false;

			// Sizes the text in pixels from the title dimension resource.
			TextViewText.SetTextSize (ComplexUnitType.Px, Resources.GetDimensionPixelSize (Resource.Dimension.title));
			TextViewText.SetTextColor (ColorHelper.CountTextColor);
		}

		/// <summary>
		/// Expects a non-null TotalItem, because the caption is read right after the cast. The
		/// automation id is the caption passed through StringHelper.RemoveSpaces.
		/// </summary>
		protected override void OnBind(object item)
		{
			var totalItem = (TotalItem)item;
			TotalItem = totalItem;
			this.SetAutomationId(StringHelper.RemoveSpaces(totalItem.Caption));
		}

		protected override void OnUnbind()
		{
			TotalItem = null;
			base.OnUnbind();
		}
	}
}
