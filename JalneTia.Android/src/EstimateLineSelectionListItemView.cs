/*
 * Displays an estimate line inside a tickable selection row. The row is bound to an ItemSelection
 * wrapper: the line's code, description, caption and amount come from the wrapped item, and the
 * tick and done state come from the wrapper. OnBind casts the list item to the wrapper and
 * OnUnbind sets it to null. Each assignment clears the old bindings and, unless the value is null,
 * adds new ones.
 */
using Android.Content;

namespace JalneTia
{
	public class EstimateLineSelectionListItemView :
		ListTickMessageView
	{
		#region Private Fields

		private ItemSelection<EstimateLineEntity> _estimateLineSelection;

		#endregion

		#region Public Properties

		public ItemSelection<EstimateLineEntity> EstimateLineSelection
		{
			get => _estimateLineSelection;
			set
			{
				// Assigning the same wrapper again changes nothing.
				if (_estimateLineSelection == value)
				{
					return;
				}

				_estimateLineSelection = value;

				// Old bindings go first so a reused row cannot show another line's values.
				LegacyBindings.Clear();

				if (value != null)
				{
					// Display fields are bound one-way to value.Item, the wrapped line, not to the
					// wrapper.
					LegacyBindings.Add("TitleText", value.Item, "ItemCode", LegacyBindingMode.OneWay);
					LegacyBindings.Add("SubTitleText", value.Item, "Description", LegacyBindingMode.OneWay);
					LegacyBindings.Add("DetailText", value.Item, "QuantityAndPriceCaption", LegacyBindingMode.OneWay);
					LegacyBindings.Add("CountText", value.Item, "Amount",
						LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
					// These two come from the wrapper and have no mode argument, so they use the
					// binding's default mode.
					LegacyBindings.Add("IsDone", value, "IsDone");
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
		public EstimateLineSelectionListItemView(Context context) : base(context)
		{
			Initialize();
		}

		/// <summary>
		/// Need this to create controls in XML.
		/// </summary>
		public EstimateLineSelectionListItemView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateLineSelectionListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateLineSelectionListItemView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		#endregion

		#region Private Methods

		private void Initialize()
		{
			// Disabled rows use an aluminium background instead of the base default.
			DisabledBackgroundColor = ColorHelper.Aluminium;
		}

		#endregion

		#region Protected Methods

		protected override void OnBind(object item)
		{
			// The items must be ItemSelection<EstimateLineEntity>; any other type fails the cast.
			EstimateLineSelection = (ItemSelection<EstimateLineEntity>)item;
		}

		protected override void OnUnbind()
		{
			// Setting null clears the bindings before the base unbind runs.
			EstimateLineSelection = null;

			base.OnUnbind();
		}

		#endregion
	}
}
