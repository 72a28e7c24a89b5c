/*
 * A tickable list row for choosing an estimate template. It binds to an ItemSelection wrapper. The
 * template's name, description and currency total bind one-way from the wrapped Item, and the tick
 * binds to the wrapper's IsSelected. OnBind assigns the wrapper from the list item, and OnUnbind
 * sets it to null so the row's bindings are removed.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class EstimateTemplateSelectionListItemView : ListTickMessageView
    {
        private ItemSelection<EstimateTemplateEntity> _estimateTemplateSelection;

        public ItemSelection<EstimateTemplateEntity> EstimateTemplateSelection
        {
            get
            {
                return _estimateTemplateSelection;
            }

            set
            {
                // Equality is checked on the wrapper, so a new wrapper around the same template
                // still rebuilds the bindings.
                if (_estimateTemplateSelection == value)
                {
                    return;
                }

                _estimateTemplateSelection = value;

                // Bindings from the previous wrapper are removed before any new ones are added. A
                // null wrapper leaves none.
                Bindings.Clear();

                if (value != null)
                {
                    // Text bindings read from value.Item. As in the template row, the description
                    // fills DetailText and no subtitle is bound.
                    Bindings.Add("TitleText", value.Item, nameof(EstimateTemplateEntity.TemplateName), BindingMode.OneWay);
                    Bindings.Add("DetailText", value.Item, nameof(EstimateTemplateEntity.Description), BindingMode.OneWay);
                    Bindings.Add("CountText", value.Item, nameof(EstimateTemplateEntity.Total), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());

                    // Only IsChecked is bound, with the default binding mode. Unlike the line
                    // selection row, there is no IsDone binding and no disabled background colour.
                    Bindings.Add("IsChecked", value, nameof(ItemSelection<EstimateTemplateEntity>.IsSelected));
                }

                RaisePropertyChanged(nameof(EstimateTemplateSelection));
            }
        }

        public EstimateTemplateSelectionListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public EstimateTemplateSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateTemplateSelectionListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateTemplateSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            
        }

        protected override void OnBind(object item)
        {
            // The list must supply ItemSelection<EstimateTemplateEntity> items, or this cast
            // throws.
            EstimateTemplateSelection = (ItemSelection<EstimateTemplateEntity>)item;
        }

        protected override void OnUnbind()
        {
            // Nulling the wrapper clears the bindings, then the base unbind runs.
            EstimateTemplateSelection = null;

            base.OnUnbind();
        }
    }
}
