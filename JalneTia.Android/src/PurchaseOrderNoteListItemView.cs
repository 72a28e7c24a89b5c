/*
 * Shows one purchase order note as a list row. OnBind casts the item and assigns it to
 * PurchaseOrderNote, whose setter clears all bindings and binds title, subtitle and count text
 * one-way to the note's creator, description and creation time. The time is formatted as a long
 * date with compact relative time. OnUnbind assigns null before the base unbind so a reused row
 * keeps no link to its old note.
 */
using Android.Content;
using Android.Widget;

#nullable enable
namespace JalneTia;

public class PurchaseOrderNoteListItemView : ListMessageView
{
    public PurchaseOrderNoteEntity? PurchaseOrderNote
    {
        get => this._purchaseOrderNote;
        set
        {
            // Assigning the same note again skips rebinding and notification.
            if (this._purchaseOrderNote == value)
            {
                return;
            }

            this._purchaseOrderNote = value;

            // Old bindings go first so only the new note drives the row.
            this.LegacyBindings.Clear();

            if (value != null)
            {
                this.LegacyBindings.Add(nameof(this.TitleText), value, nameof(PurchaseOrderNoteEntity.CreatedBy), mode: LegacyBindingMode.OneWay);
                this.LegacyBindings.Add(nameof(this.SubTitleText), value, nameof(PurchaseOrderNoteEntity.Description), mode: LegacyBindingMode.OneWay);
                this.LegacyBindings.Add(nameof(this.CountText), value, nameof(PurchaseOrderNoteEntity.CreatedOn), mode: LegacyBindingMode.OneWay, typeConverter: new DateTimeToStringTypeConverter(DateTimeFormat.LongDateCompactTimeRelative));
            }

            this.RaisePropertyChanged(nameof(this.PurchaseOrderNote));
        }
    }

    private PurchaseOrderNoteEntity? _purchaseOrderNote;

    public PurchaseOrderNoteListItemView(Context context) : base(context)
    {
        this.Initialize();
    }

    public PurchaseOrderNoteListItemView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
    {
        this.Initialize();
    }

    protected PurchaseOrderNoteListItemView(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        this.Initialize();
    }

    public PurchaseOrderNoteListItemView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        this.Initialize();
    }

    private void Initialize()
    {
    }

    protected override void OnBind(object? item)
    {
        // Non-note items throw InvalidCastException; null clears the row.
        this.PurchaseOrderNote = (PurchaseOrderNoteEntity)item!;
    }

    protected override void OnUnbind()
    {
        this.PurchaseOrderNote = null;

        base.OnUnbind();
    }
}
