/*
 * Shows a tickable list row for choosing jobs. The ItemSelection wrapper supplies the checked
 * state, and its Item, the job, supplies the text and the status icon. Setting JobSelection clears
 * and rebuilds all bindings, and OnBind and OnUnbind set and clear it as rows are recycled.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobSelectionListItemView : ListTickMessageView
    {
        ItemSelection<JobEntity> _jobSelection;

        public ItemSelection<JobEntity> JobSelection
        {
            get
            {
                return _jobSelection;
            }
            set
            {
                // Assigning the same selection wrapper again returns early and changes nothing.
                if (_jobSelection == value)
                {
                    return;
                }

                _jobSelection = value;
                this.LegacyBindings.Clear();

                if (value != null)
                {
                    // The display bindings take value.Item as it is now. If the wrapper later
                    // points at a different job, these bindings stay on the original job until the
                    // row is rebound.
                    this.LegacyBindings.Add("TitleText", value.Item, "IsNewCaption", mode: LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("SubTitleText", value.Item, "Customer.CustomerName", mode: LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("DetailText", value.Item, "DetailCaption", mode: LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("CountText", value.Item, "AppointmentCaption", mode: LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("LeftAccessoryImage", value.Item, "JobStatus", mode: LegacyBindingMode.OneWay, converter: new JobStatusToImageConverter(this.Context));
                    // The tick binds to the wrapper's IsSelected and has no mode given, unlike the
                    // one-way display bindings above it.
                    this.LegacyBindings.Add("IsChecked", value, "IsSelected");
                    this.LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }

                // The change notification is raised under the name "Job", so listeners must watch
                // for that name.
                RaisePropertyChanged("Job");
            }
        }

        public JobSelectionListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobSelectionListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            JobSelection = (ItemSelection<JobEntity>)item;
        }

        protected override void OnUnbind()
        {
            JobSelection = null;
            base.OnUnbind();
            return;
        }
    }
}
