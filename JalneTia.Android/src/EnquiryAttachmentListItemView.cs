using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    /// <summary>
    /// Enquiry Attachment List Item View
    /// </summary>
    public class EnquiryAttachmentListItemView : ListTextView
    {
        #region Fields

        private EnquiryAttachmentEntity _enquiryAttachment;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Enquiry Attachment
        /// </summary>
        public EnquiryAttachmentEntity EnquiryAttachment
        {
            get => _enquiryAttachment;
            set
            {
                // The same attachment is never rebound twice in a row.
                if (_enquiryAttachment == value)
                    return;

                _enquiryAttachment = value;

                // Earlier bindings are removed before a new attachment is shown.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add(nameof(Text), value, nameof(EnquiryAttachmentEntity.FileName), BindingMode.OneWay);
                }

                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EnquiryAttachmentListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public EnquiryAttachmentListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        #endregion
		
        #region Private Methods

        private void Initialize()
        {
            // The attachment icon and arrow are the same for every row and are set once at
            // construction.
            LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.attachment_24);
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        #endregion

        #region Bindable Overrides

        /// <summary>
        /// Binds the enquiry attachment to this list item view.
        /// </summary>
        /// <param name="item">Item.</param>
        protected override void OnBind(object item)
        {
            EnquiryAttachment = (EnquiryAttachmentEntity)item;
        }

        /// <summary>
        /// Unbinds the enquiry attachment from this list item view.
        /// </summary>
        protected override void OnUnbind()
        {
            // Clearing the attachment drops its binding before the base unbind.
            EnquiryAttachment = null;
            base.OnUnbind();
        }

        #endregion
    }
}
