using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    /// <summary>
    /// Customer Note Attachment List Item View
    /// </summary>
    public class CustomerNoteAttachmentListItemView : ListTextView
    {
        #region Fields

        private CustomerNoteAttachmentEntity _customerNoteAttachment;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Customer Note Attachment
        /// </summary>
        public CustomerNoteAttachmentEntity CustomerNoteAttachment
        {
            get => _customerNoteAttachment;
            set
            {
                // Assigning the same attachment again does nothing and raises no notification.
                if (_customerNoteAttachment == value)
                    return;

                _customerNoteAttachment = value;

                // Old bindings are cleared before new ones are added, so a recycled row never
                // shows a stale file name.
                Bindings.Clear();

                if (value != null)
                {
                    // Only the file name is shown; the icon and arrow are set once in Initialize.
                    Bindings.Add(nameof(Text), value, nameof(CustomerNoteAttachmentEntity.FileName), BindingMode.OneWay);
                }

                // Raised on both assign and clear.
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteAttachmentListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public CustomerNoteAttachmentListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteAttachmentListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        public CustomerNoteAttachmentListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteAttachmentListItemView"/> class. This constructor is not
        /// used. Ignore it. It is important to it exists otherwise there might be runtime exceptions.
        /// </summary>
        /// <param name="javaReference">Java reference handle.</param>
        /// <param name="transfer">Ownership details.</param>
        protected CustomerNoteAttachmentListItemView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteAttachmentListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        /// <param name="defStyle">Define style.</param>
        public CustomerNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion
		
        #region Private Methods

        private void Initialize()
        {
            // The attachment icon and arrow are fixed for every row, so they are set once at
            // construction rather than per bind.
            LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.attachment_24);
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        #endregion

        #region Bindable Overrides

        /// <summary>
        /// Binds the customer note attachment to this list item view.
        /// </summary>
        /// <param name="item">Item.</param>
        protected override void OnBind(object item)
        {
            CustomerNoteAttachment = (CustomerNoteAttachmentEntity)item;
        }

        /// <summary>
        /// Unbinds the customer note attachment from this list item view.
        /// </summary>
        protected override void OnUnbind()
        {
            // Clearing the attachment before the base unbind drops its binding first.
            CustomerNoteAttachment = null;
            base.OnUnbind();
        }

        #endregion
    }
}
