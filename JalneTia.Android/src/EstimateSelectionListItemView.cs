/*
 * Displays an estimate inside a tickable selection row, bound through an ItemSelection wrapper.
 * The wrapped estimate supplies the number-and-status caption, customer name, description and
 * currency-formatted total; the wrapper's IsSelected drives the tick. OnBind casts the list item
 * to the wrapper and OnUnbind sets it to null. Each assignment clears old bindings and adds new
 * ones for any non-null value.
 */
using System;
using Android.Content;


namespace JalneTia
{
	public class EstimateSelectionListItemView :
		ListTickMessageView
	{
		#region Private Fields

		/// <summary>
		/// Holds the current estimate selection wrapper; named _jobSelection, and used as the
		/// backing field of EstimateSelection.
		/// </summary>
		private ItemSelection<EstimateEntity> _jobSelection;

		#endregion

		#region Public Properties

		public ItemSelection<EstimateEntity> EstimateSelection
		{
			get => _jobSelection;
			set
			{
				// Assigning the same wrapper again returns early, so the row is not rebound.
				if (_jobSelection == value)
				{
					return;
				}

				_jobSelection = value;

				// Clearing first stops a recycled row from showing a previous estimate's values.
				LegacyBindings.Clear();

				if (value != null)
				{
					LegacyBindings.Add("TitleText", value.Item, "EstimateNumberAndStatusCaption", LegacyBindingMode.OneWay);
					// A nested path, so the subtitle reads CustomerName from the estimate's
					// Customer.
					LegacyBindings.Add("SubTitleText", value.Item, "Customer.CustomerName", LegacyBindingMode.OneWay);
					LegacyBindings.Add("DetailText", value.Item, "Description", LegacyBindingMode.OneWay);
					LegacyBindings.Add("CountText", value.Item, "Total",
						LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
					// Only the tick comes from the wrapper; it has no mode argument, so it uses
					// the default mode.
					LegacyBindings.Add("IsChecked", value, "IsSelected");
				}

				RaisePropertyChanged("Estimate");
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public EstimateSelectionListItemView(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public EstimateSelectionListItemView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateSelectionListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateSelectionListItemView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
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
			// Items must be ItemSelection<EstimateEntity>, or this cast throws.
			EstimateSelection = (ItemSelection<EstimateEntity>)item;
		}

		protected override void OnUnbind()
		{
			// Setting null clears the bindings before the base unbind runs.
			EstimateSelection = null;

			base.OnUnbind();
		}

		#endregion
	}
}
