/*
 * A list row that shows one invoice template note: the author as the title, the description as the
 * subtitle, and the creation time as short date-time text in the count position. OnBind assigns
 * the note and OnUnbind clears it.
 */
using Android.Content;
using Android.Util;
using Java.Interop;
using System;
using Android.Runtime;

namespace JalneTia
{
    public class InvoiceTemplateNoteListItemView : ListMessageView
    {
        private InvoiceTemplateNoteEntity _invoiceTemplateNote;
        public InvoiceTemplateNoteEntity InvoiceTemplateNote
        {
            get
            {
                return _invoiceTemplateNote;
            }
            // A repeated assignment of the same note returns early. Any other value drops the old
            // bindings first. A non-null note gets three OneWay bindings through lambdas that
            // capture it.
            set
            {
                if (_invoiceTemplateNote == value) return;
                _invoiceTemplateNote = value;
                
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add("TitleText", () => value, () => value.CreatedBy, BindingMode.OneWay);
                    Bindings.Add("SubTitleText", () => value, () => value.Description, BindingMode.OneWay);
                    // CreatedOn uses ShortDateTime, so a note row shows the time as well, where
                    // the template screen shows only the date.
                    Bindings.Add("CountText", () => value, () => value.CreatedOn, BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateTime));
                }

                RaisePropertyChanged();
            }
        }

        public InvoiceTemplateNoteListItemView(Context context) : base(context) {
            Initialize();
        }

        public InvoiceTemplateNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs) {
            Initialize();
        }

        /// <summary>
        /// The constructor that wraps an existing Java handle also runs Initialize, like the other
        /// three.
        /// </summary>
        protected InvoiceTemplateNoteListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
            Initialize();
        }

        public InvoiceTemplateNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
            Initialize();
        }

        private void Initialize()
        {

        }

        /// <summary>
        /// The cast requires the list item to be an InvoiceTemplateNoteEntity.
        /// </summary>
        protected override void OnBind(object item)
        {
            InvoiceTemplateNote = (InvoiceTemplateNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            // Clearing the property removes this row's bindings before the base class unbinds.
            InvoiceTemplateNote = null;
            base.OnUnbind();
        }
    }
}
