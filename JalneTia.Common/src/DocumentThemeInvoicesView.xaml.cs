/*
 * Page for invoice theme settings that wires the view model in its constructor, then forwards back
 * presses and the terms and preview taps to view model calls.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace JalneTia;

public partial class DocumentThemeInvoicesView : MauiView<DocumentThemeInvoicesViewModel>
{
	public DocumentThemeInvoicesView(DocumentThemeInvoicesViewModel viewModel) : base(viewModel)
	{
        BindingContext = viewModel;

        ObjectToValidate = viewModel.ThemeSettings;

        InitializeComponent();
	}

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so the page leaves only through the view
        // model's DismissView(false).
        ViewModel.DismissView(false);

        return true;
    }

    public void OnTermsTapped(object sender, EventArgs e)
    {
        ViewModel.EditTerms();
    }

    public void OnPreviewTapped(object sender, EventArgs e)
    {
        ViewModel.ShowPreview();
    }
}
