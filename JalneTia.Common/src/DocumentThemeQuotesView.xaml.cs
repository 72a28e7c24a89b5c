/*
 * Code-behind for a MAUI page that passes back-button presses and two tap events to its view
 * model, and gives the base view the theme settings to validate.
 */
namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DocumentThemeQuotesView : MauiView<DocumentThemeQuotesViewModel>
{
    public DocumentThemeQuotesView(DocumentThemeQuotesViewModel viewModel)
        : base(viewModel)
    {
        BindingContext = viewModel;
        ObjectToValidate = viewModel.ThemeSettings;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView(false);
        // Returning true marks the back press as handled, so the default back navigation does not
        // run and closing is left to the view model.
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
