/*
 * Shows one invoice note as a reusable list row, with the author as title, the description as
 * subtitle and the creation date formatted as a short date. OnBind and OnUnbind route through the
 * InvoiceNote setter, which replaces the row's one-way bindings whenever the note changes.
 */
using Android.Content;
using Android.Util;
using Microsoft.Maui.Controls.Internals;

namespace JalneTia
{
    public class InvoiceNoteListItemView : ListMessageView
    {
        private InvoiceNoteEntity _invoiceNote;
        public InvoiceNoteEntity InvoiceNote
        {
            get
            {
                return _invoiceNote;
            }
            set
            {
                // An unchanged note keeps its bindings. A new note clears the old bindings before
                // adding its own, and null leaves the row unbound.
                if (_invoiceNote == value)
                {
                    return;
                }
                _invoiceNote = value;
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add(nameof(TitleText), value, nameof(InvoiceNoteEntity.CreatedBy), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(SubTitleText), value, nameof(InvoiceNoteEntity.Description), LegacyBindingMode.OneWay);
                    // Only the date part is shown, because the converter is given the ShortDate
                    // format.
                    LegacyBindings.Add(nameof(CountText), value, nameof(InvoiceNoteEntity.CreatedOn), LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate));
                }

                RaisePropertyChanged(nameof(InvoiceNote));
            }
        }

        public InvoiceNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public InvoiceNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected InvoiceNoteListItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public InvoiceNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // The cast throws if the bound item is not an InvoiceNoteEntity.
            InvoiceNote = (InvoiceNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            // Clearing the note first drops this row's bindings before the base class finishes
            // unbinding.
            InvoiceNote = null;
            base.OnUnbind();
        }
    }
}
