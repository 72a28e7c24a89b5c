/*
 * A tickable list row for choosing estimate template lines. It binds to an ItemSelection wrapper,
 * not to the entity directly. Display texts bind one-way to the wrapped Item. IsDone and IsChecked
 * bind to the wrapper's IsDone and IsSelected, so the row's tick and done state follow the
 * selection object. OnBind and OnUnbind assign and clear the wrapper in the same way as the plain
 * line row.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class EstimateTemplateLineSelectionListItemView : ListTickMessageView
    {
        private ItemSelection<EstimateTemplateLineEntity> _estimateTemplateLineSelection;

        public ItemSelection<EstimateTemplateLineEntity> EstimateTemplateLineSelection
        {
            get
            {
                return _estimateTemplateLineSelection;
            }

            set
            {
                // The comparison is against the wrapper, not the entity. Two different wrappers
                // around the same line still count as a change and rebuild the bindings.
                if (_estimateTemplateLineSelection == value)
                {
                    return;
                }

                _estimateTemplateLineSelection = value;

                Bindings.Clear();

                if (value != null)
                {
                    // The four text bindings use value.Item, the wrapped line. The last two
                    // bindings use the wrapper itself.
                    Bindings.Add("TitleText", value.Item, nameof(EstimateTemplateLineEntity.ItemCode), BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value.Item, nameof(EstimateTemplateLineEntity.Description), BindingMode.OneWay);
                    Bindings.Add("DetailText", value.Item, nameof(EstimateTemplateLineEntity.QuantityAndPriceCaption), BindingMode.OneWay);
                    Bindings.Add("CountText", value.Item, nameof(EstimateTemplateLineEntity.Amount), BindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                    // IsDone and IsChecked use the binding's default mode, while every text
                    // binding here is explicitly OneWay.
                    Bindings.Add("IsDone", value, nameof(ItemSelection<EstimateTemplateLineEntity>.IsDone));
                    Bindings.Add("IsChecked", value, nameof(ItemSelection<EstimateTemplateLineEntity>.IsSelected));
                }

                RaisePropertyChanged(nameof(EstimateTemplateLineSelection));
            }
        }

        public EstimateTemplateLineSelectionListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public EstimateTemplateLineSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateTemplateLineSelectionListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateTemplateLineSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Every constructor runs this, so any row shown disabled gets ColorHelper.Aluminium as
            // its background, whichever constructor created it.
            DisabledBackgroundColor = ColorHelper.Aluminium;
        }

        protected override void OnBind(object item)
        {
            // The list must supply ItemSelection<EstimateTemplateLineEntity> items. Any other type
            // throws at this cast.
            EstimateTemplateLineSelection = (ItemSelection<EstimateTemplateLineEntity>)item;
        }

        protected override void OnUnbind()
        {
            EstimateTemplateLineSelection = null;

            base.OnUnbind();
        }
    }
}
