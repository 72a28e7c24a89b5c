/*
 * Builds the price list's item template, where each new cell binds to its whole item and reports
 * taps to ItemTapped.
 */
#nullable disable
using Microsoft.Maui.Controls;

namespace JalneTia;

public partial class PriceListView : MauiView<PriceListViewModel>
{
	private DataTemplate CreatePriceListItemTemplate()
	{
		return new DataTemplate(() =>
		{
			var cell = new PriceListItemViewCell();
			// Path "." binds the item itself, not one of its properties.
			cell.SetBinding(PriceListItemViewCell.PriceListItemProperty, new Microsoft.Maui.Controls.Binding("."));
			cell.Tapped += ItemTapped;
			return cell;
		});
	}
}
