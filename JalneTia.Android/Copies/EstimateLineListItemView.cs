/*
 * Shows one estimate line as a list row. Binding a row casts the item and stores it through
 * EstimateLine, whose setter clears every binding and adds four one-way ones: title to item code,
 * subtitle to description, detail to the quantity-and-price caption and count to the amount as
 * currency text. Unbinding sets the line to null, which clears the bindings before the base unbind
 * runs.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class EstimateLineListItemView : ListMessageView
    {
        public EstimateLineListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public EstimateLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateLineListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        private EstimateLineEntity _estimateLine;
        public EstimateLineEntity EstimateLine
        {
            get { return _estimateLine; }
            set
            {
                // Assigning the same reference again returns here, so the bindings are not rebuilt
                // and no change notice is raised.
                if (_estimateLine == value) return;
                _estimateLine = value;
                // Clearing comes first so a reused row stops following its previous line before
                // the new bindings are added.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "ItemCode", BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, "Description", BindingMode.OneWay);
                    Bindings.Add("DetailText", value, "QuantityAndPriceCaption", BindingMode.OneWay);
                    Bindings.Add("CountText", value, "Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                }
                RaisePropertyChanged("EstimateLine");
            }
        }

        protected override void OnBind(object item)
        {
            EstimateLine = (EstimateLineEntity)item;
        }

        protected override void OnUnbind()
        {
            EstimateLine = null;
            base.OnUnbind();
        }
    }
}
