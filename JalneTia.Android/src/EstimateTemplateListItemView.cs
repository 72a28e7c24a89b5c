/*
 * Renders one estimate template as a list row with an arrow accessory. It binds TemplateName,
 * Description and the currency-formatted Total one-way to the title, detail and count texts.
 * OnBind casts the list item to EstimateTemplateEntity and OnUnbind assigns null, both through the
 * EstimateTemplate setter.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Util;

namespace JalneTia
{
	public class EstimateTemplateListItemView : ListMessageView
	{
		private EstimateTemplateEntity _estimateTemplate;
		public EstimateTemplateEntity EstimateTemplate
		{
			get { return _estimateTemplate; }
			set
			{
				// Re-assigning the same template does nothing: there is no rebinding and no change
				// notification.
				if (value == _estimateTemplate)
					return;
			
				_estimateTemplate = value;

				// Bindings are cleared first so a reused row stops following its previous
				// template. With null, the row ends up unbound.
				this.LegacyBindings.Clear();
				if (value != null)
				{
					this.LegacyBindings.Add("TitleText", value, "TemplateName", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("DetailText", value, "Description", LegacyBindingMode.OneWay);
					this.LegacyBindings.Add("CountText", value, "Total", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				}

				RaisePropertyChanged(nameof(EstimateTemplate));
			}
		}

		public EstimateTemplateListItemView(Context context) : base(context)
		{
			Initialize();
		}
		
		public EstimateTemplateListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateTemplateListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}
		
		public EstimateTemplateListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}
		
		private void Initialize()
		{
			this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind(object item)
		{
			this.EstimateTemplate = (EstimateTemplateEntity)item;
		}

		protected override void OnUnbind()
		{
			this.EstimateTemplate = null;
			base.OnUnbind();
		}
	}
}
