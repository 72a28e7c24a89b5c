/*
 * Code-behind for a MAUI page that binds to its view model, marks the view model's theme settings
 * for validation and hands back-button presses and terms or preview taps to view model methods.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.StyleSheets;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

public partial class DocumentThemeJobServiceReportView : MauiView<DocumentThemeJobServiceReportViewModel>
{
    public DocumentThemeJobServiceReportView(DocumentThemeJobServiceReportViewModel viewModel)
        : base(viewModel)
    {
        BindingContext = viewModel;
        ObjectToValidate = viewModel.ThemeSettings;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView(false);
        // Returning true stops the default back navigation, so closing the page is left to
        // DismissView(false).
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
