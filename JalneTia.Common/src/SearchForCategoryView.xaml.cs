/*
 * A MAUI page for searching product groups and choosing one. Every exit goes through the view
 * model's DismissView: it gets null when the user backs out, and the tapped ProductGroupEntity
 * when a row is chosen.
 */
namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SearchForCategoryView : MauiView<SearchForCategoryViewModel>
{
    public SearchForCategoryView(SearchForCategoryViewModel viewModel) : base(viewModel)
    {
        this.BindingContext = viewModel;
        InitializeComponent();
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.DismissView(null);
    }
    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView(null);
        // Returning true marks the hardware back press as handled, so MAUI skips its own pop and
        // leaves closing to DismissView.
        return true;
    }

    public async void OnSearchCategoryTextChanged(object sender, TextChangedEventArgs e)
    {
        // Every text change starts a new search with argument 0. The handler ignores the event's
        // text values.
        await ViewModel.SearchForCategory(0);
    }
    
    public void OnTapped(object sender, EventArgs e)
    {
        ProductGroupEntity item;
        var viewCell = sender as ViewCell;
	    
        // A tap is ignored, and the page stays open, if the sender is not a ViewCell or its
        // BindingContext is not a ProductGroupEntity.
        if (viewCell != null)
        {
            item = viewCell.BindingContext as ProductGroupEntity;
        
            if (item != null)
            {
                ViewModel.DismissView(item);
            }
        }
    }
}
