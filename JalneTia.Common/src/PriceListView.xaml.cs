/*
 * Forwards page events to the view model: back actions dismiss the view, search text changes rerun
 * searches with argument 0, and category or product cell taps pass the cell's bound entity to edit
 * methods.
 */
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class PriceListView : MauiView<PriceListViewModel>
{
	public PriceListView(PriceListViewModel viewModel) : base(viewModel)
	{
		// Set before InitializeComponent, so bindings created by the markup see the view model
		// immediately.
		BindingContext = viewModel;
		InitializeComponent();
	}

	public void OnBackButtonTapped(object sender, EventArgs e) => this.ViewModel?.DismissView();
	protected override bool OnBackButtonPressed()
	{
		ViewModel.DismissView();
		// Returning true marks the hardware back press as handled, so MAUI skips its default
		// navigation.
		return true;
	}

	public async void OnSearchProductTextChanged(object sender, TextChangedEventArgs e) 
		=> await ViewModel.SearchForProduct(0);
	public async void OnCategoryTapped(object sender, EventArgs e)
	{
		// Taps from other cell types or bindings are ignored.
		if (sender is ListTextViewCell view && view.BindingContext is ProductGroupEntity entity) 
		{
			await ViewModel.EditCategory(entity);
		}
		
	}
	public void ItemTapped(object sender, EventArgs e)
	{
		if (sender is PriceListItemViewCell view && view.BindingContext is ProductEntity entity)
			ViewModel.EditProduct(entity);
	}

	public async void OnSearchCategoryTextChanged(object sender, TextChangedEventArgs e)
		=> await ViewModel.SearchForCategory(0);
	public async void OnSearchArchivedTextChanged(object sender, TextChangedEventArgs e)
		=> await ViewModel.SearchForArchived(0);
}
