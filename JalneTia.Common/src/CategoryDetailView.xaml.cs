/*
 * Category detail page bound to its view model, validating the view model's category and handing
 * back-button presses to the view model.
 */
namespace JalneTia;

public partial class CategoryDetailView : MauiView<CategoryDetailViewModel>
{
    public CategoryDetailView(CategoryDetailViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        ObjectToValidate = viewModel.Category;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView(false);
        // Returning true stops the default back navigation, so DismissView handles it instead.
        return true;
    }
}
