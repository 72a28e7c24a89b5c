/*
 * Shows one purchase order line as a list row. OnBind casts the row's item and assigns it to
 * PurchaseOrderLine, whose setter drops all bindings and binds title, subtitle, detail and count
 * text one-way to that line's item code, description, quantity-and-price caption and
 * currency-formatted amount. OnUnbind assigns null, which clears the bindings, before the base
 * unbind runs.
 */
using Android.Content;

#nullable enable
namespace JalneTia;

public class PurchaseOrderLineListItemView : ListMessageView
{
    public PurchaseOrderLineEntity? PurchaseOrderLine
    {
        get => this._purchaseOrderLine;
        set
        {
            // Reassigning the same line skips rebinding and the change notification.
            if (this._purchaseOrderLine == value)
            {
                return;
            }

            this._purchaseOrderLine = value;

            // Clearing first stops a reused row from still tracking the previous line.
            this.LegacyBindings.Clear();

            if (value != null)
            {
                this.LegacyBindings.Add(nameof(this.TitleText), value, nameof(PurchaseOrderLineEntity.ItemCode), mode: LegacyBindingMode.OneWay);
                this.LegacyBindings.Add(nameof(this.SubTitleText), value, nameof(PurchaseOrderLineEntity.Description), mode: LegacyBindingMode.OneWay);
                this.LegacyBindings.Add(nameof(this.DetailText), value, nameof(PurchaseOrderLineEntity.QuantityAndPriceCaption), mode: LegacyBindingMode.OneWay);
                this.LegacyBindings.Add(nameof(this.CountText), value, nameof(PurchaseOrderLineEntity.Amount), mode: LegacyBindingMode.OneWay, typeConverter: new CurrencyToStringTypeConverter());
            }

            this.RaisePropertyChanged(nameof(this.PurchaseOrderLine));
        }
    }

    private PurchaseOrderLineEntity? _purchaseOrderLine;

    public PurchaseOrderLineListItemView(Context context) : base(context)
    {
        this.Initialize();
    }

    public PurchaseOrderLineListItemView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
    {
        this.Initialize();
    }

    /// <summary>
    /// Constructor used by the runtime when wrapping an existing Java object.
    /// </summary>
    protected PurchaseOrderLineListItemView(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        this.Initialize();
    }

    public PurchaseOrderLineListItemView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        this.Initialize();
    }

    private void Initialize()
    {
    }

    protected override void OnBind(object? item)
    {
        // A non-line item throws InvalidCastException; a null item becomes null and just clears
        // the bindings.
        this.PurchaseOrderLine = (PurchaseOrderLineEntity)item!;
    }

    protected override void OnUnbind()
    {
        // Setting null releases the line's bindings before the base class unbinds.
        this.PurchaseOrderLine = null;

        base.OnUnbind();
    }
}
