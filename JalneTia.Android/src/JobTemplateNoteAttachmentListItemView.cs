/*
 * Shows one job-template note attachment as a list row: its file name as text, an attachment icon
 * on the left and an arrow on the right. OnBind sets the JobTemplateNoteAttachment property from
 * the list item, and OnUnbind sets it to null. The setter clears old bindings and binds the new
 * entity's FileName.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class JobTemplateNoteAttachmentListItemView : ListTextView
    {
        private JobTemplateNoteAttachmentEntity _jobTemplateNoteAttachment;

        public JobTemplateNoteAttachmentEntity JobTemplateNoteAttachment
        {
            get { return _jobTemplateNoteAttachment; }
            set
            {
                // Setting the same attachment again skips rebinding and change notification.
                if (_jobTemplateNoteAttachment == value) return;
                _jobTemplateNoteAttachment = value;

                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("Text", value, "FileName", BindingMode.OneWay);
                }
                // Listeners are notified after the bindings are rebuilt, including when the value
                // becomes null.
                RaisePropertyChanged(nameof(JobTemplateNoteAttachment));
            }
        }

        public JobTemplateNoteAttachmentListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobTemplateNoteAttachmentListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobTemplateNoteAttachmentListItemView(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTemplateNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The icon and arrow are set at construction in every constructor; they stay the same
            // whatever attachment is bound.
            LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_attachment);
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // A non-null item of any other type makes this cast throw.
            JobTemplateNoteAttachment = (JobTemplateNoteAttachmentEntity)item;
        }

        protected override void OnUnbind()
        {
            JobTemplateNoteAttachment = null;
            base.OnUnbind();
        }
    }
}
