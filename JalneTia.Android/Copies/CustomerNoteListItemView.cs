using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using JalneTia.Helpers;

namespace JalneTia
{
    /// <summary>
    /// Customer Note List Item View
    /// </summary>
    public class CustomerNoteListItemView : ListMessageView
    {
        #region Fields

        private CustomerNoteEntity _customerNote;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Customer Note
        /// </summary>
        public CustomerNoteEntity CustomerNote
        {
            get => _customerNote;
            set
            {
                // Assigning the item already held returns early, so rebinding the same note
                // neither rebuilds the bindings nor raises a change notification.
                if (_customerNote == value)
                    return;

                _customerNote = value;

                // Bindings to the previous note are dropped first, so a recycled row never keeps
                // showing the old note's values.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add(nameof(TitleText), _customerNote, nameof(CustomerNoteEntity.CreatedBy), BindingMode.OneWay);
                    Bindings.Add(nameof(SubTitleText), _customerNote, nameof(CustomerNoteEntity.Description), BindingMode.OneWay);
                    // The creation time is shown through a medium date format converter, not the
                    // raw value.
                    Bindings.Add(nameof(CountText), _customerNote, nameof(CustomerNoteEntity.CreatedOn), BindingMode.OneWay, converter:
                        new DateTimeToStringTypeConverter(DateTimeFormat.Medium));
                }

                // Raised even when the note is set to null, so listeners also hear about an
                // unbind.
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public CustomerNoteListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        public CustomerNoteListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteListItemView"/> class. This constructor is not
        /// used. Ignore it. It is important to it exists otherwise there might be runtime exceptions.
        /// </summary>
        /// <param name="javaReference">Java reference handle.</param>
        /// <param name="transfer">Ownership details.</param>
        protected CustomerNoteListItemView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerNoteListItemView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        /// <param name="defStyle">Define style.</param>
        public CustomerNoteListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
        }

        #endregion

        #region Bindable Overrides

        /// <summary>
        /// Binds the customer note to this list item view.
        /// </summary>
        /// <param name="item">Item.</param>
        protected override void OnBind(object item)
        {
            CustomerNote = (CustomerNoteEntity)item;
        }

        /// <summary>
        /// Unbinds the customer note from this list item view.
        /// </summary>
        protected override void OnUnbind()
        {
            // Clearing the note before the base unbind removes the bindings to the note while the
            // view is still in a usable state.
            CustomerNote = null;
            base.OnUnbind();
        }

        #endregion
    }
}
