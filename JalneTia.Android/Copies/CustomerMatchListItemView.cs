using System;

using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    /// <summary>
    /// Customer match list item view
    /// </summary>
    public class CustomerMatchListItemView : ListMessageView
    {
        #region Fields

        private CustomerEntity _customer;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the customer.
        /// </summary>
        public CustomerEntity Customer
        {
            get => _customer;
            set
            {
                // Reassigning the customer already shown returns early without rebinding or
                // notifying.
                if (_customer == value)
                    return;
					
                _customer = value;

                // Bindings to the previous customer are removed so a reused row stops tracking it.
                Bindings.Clear();

                if (value != null)
                {
                    // These bindings are added without a mode argument, unlike the note and
                    // attachment rows.
                    Bindings.Add(nameof(TitleText), _customer, nameof(CustomerEntity.CustomerName));
                    Bindings.Add(nameof(SubTitleText), _customer, nameof(CustomerEntity.PhoneNumber));
                    Bindings.Add(nameof(DetailText), _customer, nameof(CustomerEntity.FormattedPhysicalAddress));
                    Bindings.Add(nameof(ExtraDetailText), _customer, nameof(CustomerEntity.Email));                
				}

                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerMatchListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public CustomerMatchListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerMatchListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        public CustomerMatchListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor is not used. Ignore it. It is important to it exists otherwise there might be
        /// runtime exceptions.
        /// </summary>
        /// <param name="javaReference">Java reference handle.</param>
        /// <param name="transfer">Ownership details.</param>
        protected CustomerMatchListItemView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerMatchListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        /// <param name="defStyle">Define style.</param>
        public CustomerMatchListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion
		
        #region Private Methods

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
            // Up to four lines of detail text are allowed, for multi-line formatted addresses.
            DetailTextMaxLines = 4;
        }

        #endregion
		
        #region Bindable Overrides

        /// <summary>
        /// Binds the customer to this list item view.
        /// </summary>
        protected override void OnBind(object item)
        {
            Customer = (CustomerEntity)item;
        }

        /// <summary>
        /// Unbinds the customer from this list item view.
        /// </summary>
        protected override void OnUnbind()
        {
            // Clearing the customer drops its bindings before the base unbind.
            Customer = null;
            base.OnUnbind();
        }

        #endregion
    }
}
