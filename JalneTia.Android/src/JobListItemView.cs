/*
 * List row for a job. OnBind casts the bound item and assigns Job. The Job setter clears the row's
 * bindings, then adds one-way bindings from the job's caption properties and a status icon.
 * OnUnbind assigns null, which clears the bindings before the base unbind runs.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class JobListItemView : ListMessageView
    {
        JobEntity _job;

        public JobEntity Job
        {
            get { return _job; }
            set
            {
                // Assigning the same job again returns early, so bindings are not rebuilt and no
                // change is raised.
                if (_job == value) return;
                _job = value;

                // Clearing first drops the bindings to the previous job, so a reused row no longer
                // updates from it; with null the row is left unbound.
                this.LegacyBindings.Clear();
                if (value != null)
                {
                    this.LegacyBindings.Add("TitleText", value, "IsNewCaption", LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("SubTitleText", value, "CustomerAndCustomerLocationCaption", LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("DetailText", value, "DetailCaption", LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("CountText", value, "AppointmentCaption", LegacyBindingMode.OneWay);

                    // The status icon comes from a new converter created for this row's context on
                    // each assignment.
                    this.LegacyBindings.Add("LeftAccessoryImage", value, "JobStatus", LegacyBindingMode.OneWay, new JobStatusToImageConverter(this.Context));
                    // The left icon area is fixed at 25 dips, converted to pixels for the screen
                    // density.
                    this.LeftAccessoryView.LayoutParameters.Width = this.Context.DipsToPixels(25);
                }

                this.RaisePropertyChanged("Job");
            }
        }

        public JobListItemView(Context context) 
            : base(context)
        {
            Initialize();
        }

        public JobListItemView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
        }

        protected JobListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobListItemView(Context context, IAttributeSet attrs, int defStyle) 
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            // Detail text is capped at four lines.
            this.DetailTextMaxLines = 4;
        }

        protected override void OnBind(object item)
        {
            // Throws InvalidCastException if the item is not a JobEntity; a null item passes the
            // cast and clears the row.
            this.Job = (JobEntity)item;
        }

        protected override void OnUnbind()
        {
            // Bindings are dropped before the base unbind runs.
            this.Job = null;
            base.OnUnbind();
        }
    }
}
