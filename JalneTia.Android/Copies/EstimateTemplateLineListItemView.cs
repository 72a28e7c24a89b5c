/*
 * Shows one estimate template line as a row in a list. The list calls OnBind with an item, which
 * is cast and assigned to EstimateTemplateLine. That setter drops the row's old bindings and binds
 * four display texts one-way to the new entity: item code, description, quantity-and-price
 * caption, and the amount formatted as currency. OnUnbind assigns null before the base unbind, so
 * a recycled row holds no bindings to its previous line.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class EstimateTemplateLineListItemView : ListMessageView
    {
        private EstimateTemplateLineEntity _estimateTemplateLine;

        public EstimateTemplateLineEntity EstimateTemplateLine
        {
            get
            {
                return _estimateTemplateLine;
            }

            set
            {
                // Assigning the entity the row already shows returns early. The existing bindings
                // stay and no change notice is raised.
                if (_estimateTemplateLine == value)
                {
                    return;
                }

                _estimateTemplateLine = value;

                // Old bindings are cleared before new ones are added, so the row never shows
                // fields from two entities. With a null value the row is left with no bindings at
                // all.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add("TitleText", value, nameof(EstimateTemplateLineEntity.ItemCode), BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, nameof(EstimateTemplateLineEntity.Description), BindingMode.OneWay);
                    Bindings.Add("DetailText", value, nameof(EstimateTemplateLineEntity.QuantityAndPriceCaption), BindingMode.OneWay);
                    Bindings.Add("CountText", value, nameof(EstimateTemplateLineEntity.Amount), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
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

        protected EstimateTemplateLineListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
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
            // The cast throws InvalidCastException for any item that is not an
            // EstimateTemplateLineEntity. A null item passes the cast and clears the row.
            EstimateTemplateLine = (EstimateTemplateLineEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting the property to null runs the setter's Bindings.Clear before the base class
            // does its own unbind work.
            EstimateTemplateLine = null;

            base.OnUnbind();
        }
    }
}
