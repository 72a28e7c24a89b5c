/*
 * Code-behind for a list of document formats: a tapped row's bound entity goes to the view model
 * for editing, and both back buttons dismiss through the view model.
 */
using JalneTia.Common.Pages.Common.Controls;

namespace JalneTia;

public partial class DocumentThemesView : MauiView<DocumentThemesViewModel>
{
    public DocumentThemesView(DocumentThemesViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;

        InitializeComponent();
    }

    public async void OnDocumentThemeTapped(object sender, EventArgs e)
    {
        // Taps from other senders or cells with a different binding context are ignored.
        if (sender is ListTextViewCell listTextViewCell && listTextViewCell.BindingContext is DocumentFormatEntity theme)
        {
            await ViewModel.EditDocumentTheme(theme);
        }
    }

    public void OnBackButtonTapped(object sender, EventArgs e)
    {
        ViewModel?.DismissView();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        // Returning true marks the press as handled, so the platform's default back navigation
        // does not run.
        return true;
    }
}
