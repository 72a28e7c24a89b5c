/*
 * Page code-behind that hands taps on list items, the back and add buttons, and the hardware back
 * key to its view model.
 */
namespace JalneTia;

public partial class SelectPriceGroupView : MauiView<SelectPriceGroupViewModel>
{
	public SelectPriceGroupView(SelectPriceGroupViewModel viewModel) : base(viewModel)
	{
		BindingContext = viewModel;

		InitializeComponent();

	}

    public void ItemTapped(object sender, ItemTappedEventArgs e)
    {
        // Taps on anything other than a SelectableItem are ignored.
        if (e.Item is not SelectableItem item)
            return;
        ViewModel.OnItemTapped(item);
    }

    public void OnBackButtonTapped(object sender, EventArgs e)
    {
        ViewModel?.DismissView();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel?.DismissView();
        // Returning true marks the back press as handled, so the view model's dismissal replaces
        // the default navigation.
        return true;
    }

    public void AddButtonPressed(object sender, EventArgs e)
    {
        ViewModel.AddButtonPressed();
    }

}
