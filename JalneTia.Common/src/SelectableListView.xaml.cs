/*
 * Hosts a list of selectable items and forwards list taps and the add, done and back presses to
 * its view model. The tap handler is attached on appearing and detached on disappearing, so each
 * appearance subscribes it once.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;
using JalneTia.Common;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class SelectableListView : MauiView<SelectableListViewModel>
{
    public SelectableListView(SelectableListViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        ListView.ItemTapped += OnListItemTapped;
        
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        ListView.ItemTapped -= OnListItemTapped;
        
        base.OnDisappearing();
    }

    public void OnListItemTapped(object sender, ItemTappedEventArgs e)
    {
        // Tapped items that are not SelectableItem are ignored.
        if (e.Item is not SelectableItem item)
        {
            return;
        }

        ViewModel.OnItemTapped(item);
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.Cancel();
    }
    public void AddButtonPressed(object sender, EventArgs e)
    {
        ViewModel.OnAddButtonPressed();
    }
    
    public void DoneButtonPressed(object? sender, EventArgs e)
    {
        ViewModel.OnDoneButtonPressed();
    }

    protected override bool OnBackButtonPressed()
    {
        // Both hardware back and the navigation back button route to Cancel.
        ViewModel.Cancel();
        
        // Returning true suppresses MAUI's default back navigation.
        return true;
    }
}
