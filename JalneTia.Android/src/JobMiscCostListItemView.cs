/*
 * List row for a job miscellaneous cost. OnBind casts the item and assigns JobMiscCost, whose
 * setter rebinds the row to the cost: a short date subtitle, the description, a formatted quantity
 * and an invoiced-status icon. OnUnbind assigns null to clear the bindings before the base unbind.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class JobMiscCostListItemView : ListMessageView
    {
        JobMiscCostEntity _jobMiscCost;

        public JobMiscCostEntity JobMiscCost
        {
            get { return _jobMiscCost; }
            set
            {
                // The same cost assigned again returns early without rebinding or raising a
                // change.
                if (_jobMiscCost == value) return;
                _jobMiscCost = value;

                // Clears bindings to any previous cost first, so a reused row stops following it.
                this.LegacyBindings.Clear();
                if (value != null)
                {
                    // The title is set to a fixed single space and is not bound to any cost
                    // property.
                    this.TitleText = " ";
                    // The incurred date is shown in short date text; quantity goes through a
                    // quantity-formatting converter.
                    this.LegacyBindings.Add("SubTitleText", value, "CostIncurredDate", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter( DateTimeFormat.ShortDateText ));
                    this.LegacyBindings.Add("DetailText", value, "Description", LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("CountText", value, "Quantity",        LegacyBindingMode.OneWay, new QuantityToStringTypeConverter());
                    this.LegacyBindings.Add("LeftAccessoryImage", value, "InvoicedStatus", LegacyBindingMode.OneWay, new InvoicedStatusToImageConverter(this.Context));
                    // The icon area is fixed at 25 dips, converted to pixels for the device.
                    this.LeftAccessoryView.LayoutParameters.Width = this.Context.DipsToPixels(25);
                    
                }

                this.RaisePropertyChanged("JobMiscCost");
            }
        }

        public JobMiscCostListItemView(Context context) 
            : base(context)
        {
            Initialize();
        }

        public JobMiscCostListItemView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
        }

        protected JobMiscCostListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobMiscCostListItemView(Context context, IAttributeSet attrs, int defStyle) 
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // Throws for items that are not a JobMiscCostEntity; null clears the row.
            this.JobMiscCost = (JobMiscCostEntity)item;
        }

        protected override void OnUnbind()
        {
            // Unbinds the cost before the base unbind runs.
            this.JobMiscCost = null;
            base.OnUnbind();
        }
    }
}
