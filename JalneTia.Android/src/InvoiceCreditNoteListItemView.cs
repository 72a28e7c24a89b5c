/*
 * Shows one credit note allocation as a list row, mapping its caption, short-format date, currency
 * amount and credit note number onto the title, subtitle, count and detail texts. The list calls
 * OnBind and OnUnbind, and both go through the InvoiceCreditNote setter, which replaces the
 * bindings.
 */
using System;

using Android.Content;
using Android.Util;

namespace JalneTia;

public class InvoiceCreditNoteListItemView : ListMessageView
{
    InvoiceCreditNoteAllocationEntity invoiceCreditNote;
    public InvoiceCreditNoteAllocationEntity InvoiceCreditNote
    {
        get => invoiceCreditNote;
        set
        {
            // Assigning the same entity again returns early, so bindings are not rebuilt and no
            // change notification is raised.
            if(invoiceCreditNote == value)
            {
                return;
            }
            invoiceCreditNote = value;
            // Old bindings are cleared before any new ones are added, so a reused row stops
            // tracking its previous entity; a null value leaves the row with no bindings.
            LegacyBindings.Clear();
            if(value != null)
            {
                LegacyBindings.Add(nameof(TitleText), value, nameof(InvoiceCreditNoteAllocationEntity.CreditTypeCaption), LegacyBindingMode.OneWay);
                LegacyBindings.Add(nameof(SubTitleText), value, nameof(InvoiceCreditNoteAllocationEntity.CreditNoteDate), LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate));
                LegacyBindings.Add(nameof(CountText), value, nameof(InvoiceCreditNoteAllocationEntity.Amount), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
                LegacyBindings.Add(nameof(DetailText), value, nameof(InvoiceCreditNoteAllocationEntity.CreditNoteNumber), LegacyBindingMode.OneWay);
            }
            RaisePropertyChanged(nameof(InvoiceCreditNote));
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

    protected InvoiceCreditNoteListItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        Initialize();
    }

    public InvoiceCreditNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        Initialize();
    }

    void Initialize()
    {
    }

    protected override void OnBind(object item)
    {
        // Direct cast: an item of any other type throws InvalidCastException.
        InvoiceCreditNote = (InvoiceCreditNoteAllocationEntity)item;
    }
    protected override void OnUnbind()
    {
        InvoiceCreditNote = null;
        base.OnUnbind();
    }
}
