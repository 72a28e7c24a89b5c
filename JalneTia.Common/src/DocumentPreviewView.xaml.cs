/*
 * Page code-behind that forwards back, options and email events to its view model, handling
 * hardware back presses like the on-screen back button.
 */
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DocumentPreviewView : MauiView<DocumentPreviewViewModel>
{
    public DocumentPreviewView(DocumentPreviewViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel?.PopViewFromWorkspace();
    }

    public void ShowOptions(object sender, EventArgs e)
    {
        ViewModel?.ShowOptions();
    }

    public void OnEmailDocument(object sender, EventArgs e)
    {
        ViewModel?.OnEmailDocument.Invoke();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel?.PopViewFromWorkspace();
        // Returning true marks the back press handled, so MAUI skips its default navigation.
        return true;
    }
}
