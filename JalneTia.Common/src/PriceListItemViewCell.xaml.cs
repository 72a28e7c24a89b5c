/*
 * A list cell that holds one ProductEntity in a bindable property, so XAML bindings can set it.
 */
using System.Runtime.CompilerServices;

namespace JalneTia;

public partial class PriceListItemViewCell : ViewCell
{
    /// <summary>
    /// No default value is given, so PriceListItem stays null until it is bound or set.
    /// </summary>
    public static readonly BindableProperty PriceListItemProperty = BindableProperty.Create(
        nameof(PriceListItem),
        typeof(ProductEntity),
        typeof(PriceListItemViewCell)
    );

    public ProductEntity PriceListItem
    {
        get => (ProductEntity)GetValue(PriceListItemProperty);
        set => SetValue(PriceListItemProperty, value);
    }

    public PriceListItemViewCell()
    {
        InitializeComponent();
    }
}
