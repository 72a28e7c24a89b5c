/*
 * Shows one purchase order as a row in a status list. Bind wires the row's title, subtitle,
 * detail, total and status badge to the item's properties with one-way bindings. The four
 * constructors forward to the base view.
 */
namespace JalneTia;

[Preserve(AllMembers = true)]
public class PurchaseListStatusView : ListStatusView<PurchaseOrderEntity>
{
    /// <summary>
    /// This flag is read inside Bind, so it must be set before an item is bound for the extra text
    /// to appear.
    /// </summary>
    public bool ShowIsSentToSupplier { get; set; }

    protected override void Bind(PurchaseOrderEntity item)
    {
        LegacyBindings.Add(nameof(TitleText), item, nameof(PurchaseOrderEntity.PurchaseOrderNumber), LegacyBindingMode.OneWay);
        LegacyBindings.Add(nameof(SubTitleText), item, $"{nameof(PurchaseOrderEntity.Supplier)}.{nameof(SupplierEntity.SupplierName)}", LegacyBindingMode.OneWay);
        LegacyBindings.Add(nameof(DetailText), item, nameof(PurchaseOrderEntity.Description), LegacyBindingMode.OneWay);
        LegacyBindings.Add(nameof(CountText), item, nameof(PurchaseOrderEntity.Total), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
        LegacyBindings.Add(nameof(StatusBadge), item, nameof(PurchaseOrderEntity.Status), LegacyBindingMode.OneWay, new PurchaseOrderStatusToBadgePropertiesConverter());
        // When the flag is false, ExtraDetailText gets no binding from this method at all.
        if (ShowIsSentToSupplier)
        {
            LegacyBindings.Add(nameof(ExtraDetailText), item, nameof(PurchaseOrderEntity.IsSentToSupplier), LegacyBindingMode.OneWay, new IsSentToStringConverter());
        }
    }

    public PurchaseListStatusView(Context context) : base(context)
    {
    }

    public PurchaseListStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
    }

    /// <summary>
    /// This is the Xamarin.Android constructor the runtime uses when it wraps an existing Java
    /// object.
    /// </summary>
    protected PurchaseListStatusView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public PurchaseListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
    }
}
