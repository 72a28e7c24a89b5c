/*
 * Renders one job-template miscellaneous cost as a list row. The list calls OnBind, which passes
 * the item to the JobTemplateMiscCost setter. That setter rebuilds the row's bindings to the
 * entity's CreatedOn, Description and Quantity. OnUnbind sets the property to null, which clears
 * those bindings before the base class finishes unbinding.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class JobTemplateMiscCostListItemView : ListMessageView
    {
        private JobTemplateMiscCostEntity _jobTemplateMiscCost;

        public JobTemplateMiscCostEntity JobTemplateMiscCost
        {
            get { return _jobTemplateMiscCost; }
            set
            {
                // Setting the same entity again does nothing: no rebinding and no change
                // notification.
                if (_jobTemplateMiscCost == value) return;
                _jobTemplateMiscCost = value;

                // Bindings are cleared on every change, including a change to null, so a recycled
                // row stops tracking the entity it showed before.
                Bindings.Clear();
                if (value != null)
                {
                    // The title is a fixed single space and is not bound to any entity field.
                    TitleText = " ";

                    Bindings.Add(
                        "SubTitleText", value, "CreatedOn",
                        BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateNameMonth));

                    Bindings.Add("DetailText", value, "Description", BindingMode.OneWay);

                    Bindings.Add(
                        "CountText", value, "Quantity", 
                        BindingMode.OneWay, new QuantityToStringTypeConverter());

					// Narrows the left accessory to 25 dp, converted to device pixels; this is
					// skipped when the base view has no left accessory.
					if (LeftAccessoryView != null) LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }
                RaisePropertyChanged(() => JobTemplateMiscCost);
            }
        }

        public JobTemplateMiscCostListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobTemplateMiscCostListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobTemplateMiscCostListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTemplateMiscCostListItemView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // A non-null item of any other type makes this cast throw.
            JobTemplateMiscCost = (JobTemplateMiscCostEntity)item;
        }

        protected override void OnUnbind()
        {
            JobTemplateMiscCost = null;
            base.OnUnbind();
        }
    }
}
