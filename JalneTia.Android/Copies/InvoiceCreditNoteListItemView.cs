/*
 * A list row that shows an InvoiceCreditNoteAllocationEntity through property bindings onto the
 * row's title, subtitle, count and detail texts. The list calls OnBind with an item and OnUnbind
 * when the row is released. Both go through the InvoiceCreditNote setter, which clears the old
 * bindings before adding new ones.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class InvoiceCreditNoteListItemView : ListMessageView
    {
        private InvoiceCreditNoteAllocationEntity _invoiceCreditNote;
        public new InvoiceCreditNoteAllocationEntity InvoiceCreditNote
        {
            get => _invoiceCreditNote;
            set
            {
                if (_invoiceCreditNote == value)
                {
                    return;
                }

                _invoiceCreditNote = value;
                // Old bindings are cleared first, so a recycled row stops following its previous
                // entity; with null, the row is left with no bindings at all.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add(nameof (TitleText), value, nameof (value.CreditTypeCaption));
                    // Type converters format the date with the short date format and the amount as
                    // currency.
                    Bindings.Add(nameof (SubTitleText), value, nameof (value.CreditNoteDate), new DateTimeToStringTypeConverter(DateTimeFormat.DateShort));
                    Bindings.Add(nameof(CountText), value, nameof(value.Amount), new CurrencyToStringTypeConverter());
                    Bindings.Add(nameof(DetailText), value, nameof(value.CreditNoteNumber));
                }
                RaisePropertyChanged();
            }
        }
        
        public InvoiceCreditNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public InvoiceCreditNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected InvoiceCreditNoteListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public InvoiceCreditNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        
        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // The cast throws if the list hands over an item of any other type.
            InvoiceCreditNote = (InvoiceCreditNoteAllocationEntity) item;
        }

        protected override void OnUnbind()
        {
            InvoiceCreditNote = default(InvoiceCreditNoteAllocationEntity);
            // The entity is dropped before the base unbind runs, so its bindings are cleared
            // first.
            base.OnUnbind();
        }

    }
}
