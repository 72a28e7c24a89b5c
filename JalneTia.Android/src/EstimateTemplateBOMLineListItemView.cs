/*
 * A list row that shows one BOM component line: its Description as the title and its
 * QuantityAndPriceCaption as the detail, with an arrow accessory. When the list binds a row to an
 * item, the entity is set and the row's bindings are rebuilt. On unbind the entity is cleared, so
 * a reused row stops following its old item.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
	public class EstimateTemplateBOMLineListItemView : ListMessageView
	{
		public EstimateTemplateBOMLineListItemView(Context context): base(context)
		{
			Initialize();
		}

		public EstimateTemplateBOMLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		/// <summary>
		/// This constructor is used when Android rebuilds the managed wrapper for an existing Java
		/// object. It still calls Initialize so the arrow accessory is set on every path.
		/// </summary>
		protected EstimateTemplateBOMLineListItemView(global::System.IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
			Initialize();
		}

		public EstimateTemplateBOMLineListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		EstimateTemplateBOMLineEntity _estimateTemplateBOMLine;
		public EstimateTemplateBOMLineEntity EstimateTemplateBOMLine
		{
			get { return _estimateTemplateBOMLine; }
			set
			{
				// Setting the same instance again does nothing, so the bindings are not rebuilt
				// and no change is raised.
				if(ReferenceEquals(_estimateTemplateBOMLine, value))
					return;

				_estimateTemplateBOMLine = value;

				// The bindings are cleared before any new ones are added, so a recycled row never
				// shows values from the entity it showed before.
				LegacyBindings.Clear();

				// When the value is null, as on unbind, the row is left with no bindings.
				if (value != null)
				{
					LegacyBindings.Add("TitleText", value, "Description", LegacyBindingMode.OneWay);
					LegacyBindings.Add("DetailText", value, "QuantityAndPriceCaption", LegacyBindingMode.OneWay);
				}

				RaisePropertyChanged();
			}
		}

		void Initialize()
		{
			this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind(object item)
		{
			// The list binds only EstimateTemplateBOMLineEntity items to this row type; any other
			// item type fails at this cast.
			EstimateTemplateBOMLine = (EstimateTemplateBOMLineEntity) item;
		}

		protected override void OnUnbind()
		{
			// The entity is cleared before base.OnUnbind runs, which also drops the row's bindings
			// through the setter.
			EstimateTemplateBOMLine = null;
			base.OnUnbind();
		}
	}
}
