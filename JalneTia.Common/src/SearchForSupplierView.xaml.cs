/*
 * Hosts the supplier search page: every text change reruns the view model's search, a tapped
 * supplier row is passed back through DismissView, and both back paths dismiss with null.
 */
using System;
using Microsoft.Maui.Controls;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class SearchForSupplierView : MauiView<SearchForSupplierViewModel>
{
    public SearchForSupplierView(SearchForSupplierViewModel viewModel) : base(viewModel)
    {
        this.BindingContext = viewModel;
        InitializeComponent();
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        this.ViewModel.DismissView(null);
    }

    protected override bool OnBackButtonPressed()
    {
        this.ViewModel.DismissView(null);
        // Returning true marks the back press handled, so only DismissView closes the page.
        return true;
    }

    public async void OnSearchSupplierTextChanged(object sender, TextChangedEventArgs e)
    {
        await this.ViewModel.SearchForSupplier(0);
    }

    public void OnTapped(object sender, EventArgs e)
    {
        // Taps on cells not bound to a SupplierEntity are ignored.
        if (sender is ViewCell cell && cell.BindingContext is SupplierEntity supplier)
        {
            this.ViewModel.DismissView(supplier);
        }
    }
}
