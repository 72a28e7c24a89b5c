/*
 * Loads the view model when shown, then focuses the text editor; the hardware back button is
 * routed to the cancel command.
 */
using CommunityToolkit.Maui.Markup;
using System;
using System.Threading.Tasks;

namespace JalneTia;


public partial class QuickTextNoteDetailView : MauiView<QuickTextNoteDetailViewModel>
{

    public QuickTextNoteDetailView(QuickTextNoteDetailViewModel viewModel) : base(viewModel)
    {
        BindingContext  = viewModel;
        InitializeComponent();
    }


    protected override async void OnAppearing()
    {
        await ViewModel.LoadAsync();

        await Task.Delay(500);

        TextEditor?.Focus();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.CancelCommand.Execute(null);

        // True tells MAUI the press is handled, suppressing default back navigation.
        return true;
    }


}
