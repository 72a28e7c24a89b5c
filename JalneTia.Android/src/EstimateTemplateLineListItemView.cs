/*
 * Displays one estimate template line as a list row, binding the title, subtitle, detail and count
 * texts one-way to the line's ItemCode, Description, QuantityAndPriceCaption and Amount. Amount is
 * formatted as currency. OnBind casts the list item and OnUnbind assigns null, and both go through
 * the EstimateTemplateLine setter, which owns the binding set.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Util;

namespace JalneTia
{
	public class EstimateTemplateLineListItemView : ListMessageView
	{
		private EstimateTemplateLineEntity _estimateTemplateLine;
		public EstimateTemplateLineEntity EstimateTemplateLine
		{
			get { return _estimateTemplateLine; }
			set
			{
				// Assigning the same line again returns early, so the bindings are not rebuilt and
				// no property change is raised.
				if (_estimateTemplateLine == value)
					return;

				_estimateTemplateLine = value;

				// Old bindings are dropped before new ones are added, so a reused row never keeps
				// following its previous line. A null value leaves the row with no bindings.
				this.LegacyBindings.Clear();
				if (value != null)
				{
					this.LegacyBindings.Add("TitleText", value, "ItemCode", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("SubTitleText", value, "Description", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("DetailText", value, "QuantityAndPriceCaption", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("CountText", value, "Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				}

				RaisePropertyChanged(nameof(EstimateTemplateLine));
			}
		}

		public EstimateTemplateLineListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public EstimateTemplateLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateTemplateLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateTemplateLineListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{

		}

		protected override void OnBind(object item)
		{
			this.EstimateTemplateLine = (EstimateTemplateLineEntity)item;
		}

		protected override void OnUnbind()
		{
			this.EstimateTemplateLine = null;
			base.OnUnbind();
		}
	}
}
