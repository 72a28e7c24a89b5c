/*
 * Displays one estimate line as a list row: item code as title, description as subtitle, quantity
 * and price caption as detail, and amount as currency. OnBind casts the recycled row's item and
 * assigns it to EstimateLine, which rebuilds the bindings. OnUnbind sets it to null, which clears
 * the bindings before the base unbind runs.
 */
using System;
using Android.Content;

namespace JalneTia
{
    public class EstimateLineListItemView :
		ListMessageView
    {
		#region Private Fields

		private EstimateLineEntity _estimateLine;

		#endregion

		#region Public Properties

		public EstimateLineEntity EstimateLine
		{
			get => _estimateLine;
			set
			{
				// Reassigning the same line is a no-op, so an already bound row is not rebuilt.
				if (_estimateLine == value)
				{
					return;
				}

				_estimateLine = value;

				// Cleared first so that a reused row never keeps bindings to its previous line.
				LegacyBindings.Clear();

				// Null leaves the row with no bindings; this is the path OnUnbind takes.
				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "ItemCode", LegacyBindingMode.OneWay);
					LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.OneWay);
					LegacyBindings.Add("DetailText", value, "QuantityAndPriceCaption", LegacyBindingMode.OneWay);
					// One-way with a currency converter, because the row only displays the amount.
					LegacyBindings.Add("CountText", value, "Amount",
						LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				}

				RaisePropertyChanged("EstimateLine");
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public  EstimateLineListItemView(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public EstimateLineListItemView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateLineListItemView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		#endregion

		#region Private Methods

		private void Initialize()
		{
		}

		#endregion

		#region Protected Methods

		protected override void OnBind(object item)
		{
			// The list must supply EstimateLineEntity items; any other type throws an
			// InvalidCastException here.
			EstimateLine = (EstimateLineEntity)item;
		}

		protected override void OnUnbind()
		{
			// Clearing the line removes its bindings before the base class unbinds the row.
			EstimateLine = null;

			base.OnUnbind();
		}

    #endregion
  }
}
