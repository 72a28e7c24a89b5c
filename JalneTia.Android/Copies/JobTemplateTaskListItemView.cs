/*
 * Shows one job-template task as a list row, with its display name as title and its staff caption
 * as detail. OnBind and OnUnbind set the JobTemplateTask property. Its setter clears the old
 * bindings, resets the row's text and image, and binds to the new task.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class JobTemplateTaskListItemView : ListMessageView
    {
        private JobTemplateTaskEntity _jobTemplateTask;

        public JobTemplateTaskEntity JobTemplateTask
        {
            get { return _jobTemplateTask; }
            set
            {
                // Setting the same task again skips the reset, the rebinding and the notification.
                if (_jobTemplateTask == value) return;
                _jobTemplateTask = value;

                Bindings.Clear();
                // Title, detail and left image are reset before binding. A recycled row set to
                // null therefore shows blanks rather than the previous task's values.
                TitleText = "";
                DetailText = "";
                LeftAccessoryImage = null;

                if (value != null)
                {
                    Bindings.Add("TitleText", value, "DisplayName", BindingMode.OneWay);
                    Bindings.Add("DetailText", value, "StaffCaption", BindingMode.OneWay);
                    // Narrows the left accessory to 25 dp in device pixels when one exists.
                    if (LeftAccessoryView != null) LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }
                RaisePropertyChanged(() => JobTemplateTask);
            }
        }

        public JobTemplateTaskListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobTemplateTaskListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobTemplateTaskListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTemplateTaskListItemView(Context context, IAttributeSet attrs, int defStyle)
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
            JobTemplateTask = (JobTemplateTaskEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null first clears the bindings and blanks the row before the base class
            // unbinds.
            JobTemplateTask = null;
            base.OnUnbind();
        }
    }
}
