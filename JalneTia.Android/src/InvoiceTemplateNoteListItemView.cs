/*
 * Shows one invoice template note as a list row. The InvoiceTemplateNote setter binds the title to
 * CreatedBy, the subtitle to Description and the count area to CreatedOn in short date-time form.
 * OnBind sets the note and OnUnbind clears it.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class InvoiceTemplateNoteListItemView : ListMessageView
    {
        InvoiceTemplateNoteEntity _invoiceTemplateNote;
        public InvoiceTemplateNoteEntity InvoiceTemplateNote
        {
            get => _invoiceTemplateNote;
            set
            {
                // Assigning the note that is already shown does nothing, so the existing bindings
                // stay in place.
                if (_invoiceTemplateNote == value) return;
                _invoiceTemplateNote = value;

                // A reused row must first drop the bindings of its previous note; when the new
                // value is null, the row keeps no bindings at all.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add(nameof(TitleText), value, nameof(InvoiceTemplateNoteEntity.CreatedBy), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(SubTitleText), value, nameof(InvoiceTemplateNoteEntity.Description), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(CountText), value, nameof(InvoiceTemplateNoteEntity.CreatedOn), LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateTime));
                }

                RaisePropertyChanged(nameof(InvoiceTemplateNote));
            }
        }

        /// <inheritdoc />
        public InvoiceTemplateNoteListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <inheritdoc />
        public InvoiceTemplateNoteListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <inheritdoc />
        protected InvoiceTemplateNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <inheritdoc />
        public InvoiceTemplateNoteListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <inheritdoc />
        protected override void OnBind(object item)
        {
            // The cast is direct: an item that isn't an InvoiceTemplateNoteEntity throws.
            InvoiceTemplateNote = (InvoiceTemplateNoteEntity)item;
        }

        /// <inheritdoc />
        protected override void OnUnbind()
        {
            // Setting null clears the note's bindings before the base unbind runs.
            InvoiceTemplateNote = null;
            base.OnUnbind();
        }
    }
}
