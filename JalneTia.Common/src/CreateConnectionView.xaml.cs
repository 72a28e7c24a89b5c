/*
 * Forwards this page's back and add button events to its view model, binds the page to it and sets
 * its pending connection as the object to validate.
 */
namespace JalneTia;

public partial class CreateConnectionView : MauiView<CreateConnectionViewModel>
{
	public CreateConnectionView(CreateConnectionViewModel viewModel)
		: base(viewModel)
	{
		BindingContext = this.ViewModel;
		this.ObjectToValidate = this.ViewModel.PendingConnection;
		InitializeComponent();
	}		

	public void NavigationBackButtonPressed(object sender, EventArgs e)
	{
		this.ViewModel.DismissView();
	}

	public async void AddButtonPressed(object sender, EventArgs e)
	{
		await this.ViewModel.AddConnection();
	}

	protected override bool OnBackButtonPressed()
	{
		this.ViewModel.DismissView();

		// Returning true marks the back press handled, so the platform skips its default back
		// navigation.
		return true;
	}
}
