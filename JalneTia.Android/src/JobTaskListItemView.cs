/*
 * Shows one job task as a list row. Setting JobTask clears the old bindings and blanks the title,
 * detail and icon. It then binds the task's DisplayName, StaffCaption and completed icon one-way.
 * OnBind and OnUnbind set and clear the task as rows are recycled.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobTaskListItemView : ListMessageView
    {
        private JobTaskEntity _jobTask;

        public JobTaskEntity JobTask
        {
            get
            {
                return _jobTask;
            }
            set
            {
                // Assigning the task the row already holds returns early, leaving its bindings and
                // text as they are.
                if (_jobTask == value)
                {
                    return;
                }

                _jobTask = value;

                this.LegacyBindings.Clear();
                // The text and icon are blanked before rebinding, so a recycled row, or one
                // cleared to null, shows nothing left over from the previous task.
                this.TitleText = "";
                this.DetailText = "";
                this.LeftAccessoryImage = null;

                if (value != null)
                {
                    this.LegacyBindings.Add("TitleText", value, "DisplayName", mode: LegacyBindingMode.OneWay);
                    this.LegacyBindings.Add("DetailText", value, "StaffCaption", mode: LegacyBindingMode.OneWay);
                    // Each new binding creates its own converter, and that converter builds its
                    // own pair of drawables in its constructor.
                    this.LegacyBindings.Add("LeftAccessoryImage", value, "IsCompleted", mode: LegacyBindingMode.OneWay, converter: new JobTaskIsCompletedToImageConverter(this.Context));
                    // The left accessory is given a fixed width of 25 dips, converted to pixels
                    // for the device density.
                    this.LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }

                RaisePropertyChanged("JobTask");
            }
        }

        public JobTaskListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobTaskListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobTaskListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTaskListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            JobTask = (JobTaskEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting JobTask to null drops the bindings and blanks the row before the base class
            // unbinds.
            JobTask = null;
            base.OnUnbind();
            return;
        }
    }
}
