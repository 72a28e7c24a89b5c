/*
 * Shows one estimate template as a list row. The row displays the template name as title, the
 * description as detail text, and the total as currency in the count slot, with a right arrow
 * accessory. OnBind casts the list item and assigns EstimateTemplate. The setter swaps the
 * bindings for the new template, and OnUnbind clears them by assigning null.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class EstimateTemplateListItemView : ListMessageView
    {
        private EstimateTemplateEntity _estimateTemplate;

        public EstimateTemplateEntity EstimateTemplate
        {
            get
            {
                return _estimateTemplate;
            }

            set
            {
                // Re-assigning the same template leaves the bindings in place and raises no change
                // notice.
                if (value == _estimateTemplate)
                {
                    return;
                }

                _estimateTemplate = value;

                Bindings.Clear();

                if (value != null)
                {
                    // No SubTitleText is bound. The description goes to DetailText, and the
                    // subtitle slot stays empty.
                    Bindings.Add("TitleText", value, nameof(EstimateTemplateEntity.TemplateName), BindingMode.OneWay);
                    Bindings.Add("DetailText", value, nameof(EstimateTemplateEntity.Description), BindingMode.OneWay);
                    // The total passes through CurrencyToStringTypeConverter, so the count slot
                    // shows formatted money rather than a raw number.
                    Bindings.Add("CountText", value, nameof(EstimateTemplateEntity.Total), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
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

        protected EstimateTemplateListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateTemplateListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The arrow accessory is set on every construction path, so every template row shows
            // it whether or not an item is bound.
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            EstimateTemplate = (EstimateTemplateEntity)item;
        }

        protected override void OnUnbind()
        {
            // Nulling the template first clears this row's bindings, then the base unbind runs.
            EstimateTemplate = null;

            base.OnUnbind();
        }
    }
}
