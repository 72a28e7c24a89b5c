/*
 * Shows one note attachment as a text row, with an attachment icon on the left and an arrow on the
 * right. Binding stores the attachment through EstimateNoteAttachment, whose setter clears the
 * bindings and binds the row text one way to the file name. Unbinding sets null, which leaves the
 * row with no bindings.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class EstimateNoteAttachmentListItemView : ListTextView
    {
        public EstimateNoteAttachmentListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public EstimateNoteAttachmentListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateNoteAttachmentListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Initialize runs from all four constructors, including the JNI handle one, so the
            // icon and arrow are set however the view is created.
            LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.email_attachment);
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        private EstimateNoteAttachmentEntity _estimateNoteAttachment;
        public EstimateNoteAttachmentEntity EstimateNoteAttachment
        {
            get { return _estimateNoteAttachment; }
            set
            {
                // Assigning the same attachment again returns here, so no bindings are rebuilt and
                // no change notice is raised.
                if (_estimateNoteAttachment == value) return;
                _estimateNoteAttachment = value;
                // Clearing first means a reused row drops the previous attachment's file name
                // binding before the new one is added.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("Text", value, "FileName", BindingMode.OneWay);
                }
                RaisePropertyChanged("EstimateNoteAttachment");
            }
        }

        protected override void OnBind(object item)
        {
            EstimateNoteAttachment = (EstimateNoteAttachmentEntity)item;
        }

        protected override void OnUnbind()
        {
            EstimateNoteAttachment = null;
            base.OnUnbind();
        }
    }
}
