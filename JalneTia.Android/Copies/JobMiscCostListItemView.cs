/*
 * Displays one miscellaneous job cost as a row in a list. The list calls OnBind with each item,
 * which sets JobMiscCost, and that setter rebuilds all of the row's display bindings. OnUnbind
 * sets the property to null, which drops the bindings before the base unbind runs.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class JobMiscCostListItemView : ListMessageView
    {
        private JobMiscCostEntity _jobMiscCost;
        public JobMiscCostEntity JobMiscCost
        {
            get
            {
                return _jobMiscCost;
            }
            set
            {
                // Setting the same entity again returns early, so no bindings are rebuilt and no
                // change is raised.
                if (_jobMiscCost == value)
                    return;

                _jobMiscCost = value;

                // Old bindings are removed first so a recycled row never keeps showing the
                // previous cost. A null value leaves the row with no bindings.
                Bindings.Clear();

                if (value != null)
                {
					  // The title is a fixed single space rather than a bound value.
					  TitleText = " ";
					  Bindings.Add("SubTitleText", value, "CostIncurredDate", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DayMonthNumberAndAbbreviatedDayMonth));
					  Bindings.Add("DetailText", value, "Description");
					  Bindings.Add("CountText", value, "Quantity", BindingMode.OneWay, new QuantityToStringTypeConverter());
                      Bindings.Add("LeftAccessoryImage", value, "InvoicedStatus", BindingMode.OneWay, new InvoicedStatusToImageConverter(Context));
                      // The left status icon is held to 25 dips, converted to pixels for the
                      // device density.
                      LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }

                RaisePropertyChanged("JobMiscCost");
            }
        }

        public JobMiscCostListItemView(Context context) : base(context)
        {
            Initialize();
        }
        public JobMiscCostListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        protected JobMiscCostListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }
        public JobMiscCostListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            JobMiscCost = (JobMiscCostEntity)item;
        }

        protected override void OnUnbind()
        {
            JobMiscCost = null;

            base.OnUnbind();
        }
    }
}
