/*
 * A list row that shows one invoice template note attachment by its file name, with an attachment
 * icon on the left and an arrow on the right. OnBind assigns the attachment and OnUnbind clears
 * it.
 */
using Android.Content;
using Android.Util;
using Java.Interop;
using System;
using Android.Runtime;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class InvoiceTemplateNoteAttachmentListItemView : ListTextView
    {
        private InvoiceTemplateNoteAttachmentEntity _invoiceTemplateNoteAttachment;
        public InvoiceTemplateNoteAttachmentEntity InvoiceTemplateNoteAttachment
        {
            get
            {
                return _invoiceTemplateNoteAttachment;
            }
            // The same attachment returns early. Any other value removes the old binding first,
            // and null leaves the row without text.
            set
            {
                if (_invoiceTemplateNoteAttachment == value) return;
                _invoiceTemplateNoteAttachment = value;

                Bindings.Clear();

                if (value != null)
                {
                    // This binding takes the source object and a property name string, not
                    // lambdas, and is OneWay, so FileName is only displayed.
                    Bindings.Add("Text", value, nameof(value.FileName), BindingMode.OneWay);
                }

                RaisePropertyChanged();
            }
        }

        public InvoiceTemplateNoteAttachmentListItemView(Context context) : base(context) {
            Initialize();
        }

        public InvoiceTemplateNoteAttachmentListItemView(Context context, IAttributeSet attrs) : base(context, attrs) {
            Initialize();
        }

        protected InvoiceTemplateNoteAttachmentListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
            Initialize();
        }

        public InvoiceTemplateNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
            Initialize();
        }

        /// <summary>
        /// Every constructor runs this, so the icon and the arrow accessory are set however the row
        /// is created.
        /// </summary>
        private void Initialize()
        {
            LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_list_attachment);
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        /// <summary>
        /// The cast requires the list item to be an InvoiceTemplateNoteAttachmentEntity.
        /// </summary>
        protected override void OnBind(object item)
        {
            InvoiceTemplateNoteAttachment = (InvoiceTemplateNoteAttachmentEntity)item;
        }

        protected override void OnUnbind()
        {
            // Clearing the property removes the file name binding before the base class unbinds.
            InvoiceTemplateNoteAttachment = null;
            base.OnUnbind();
        }
    }
}
