/*
 * Pairs the purchases list XAML page with its view model, passing the view model's route to the
 * base view.
 */
namespace JalneTia;

[XamlFilePath("Pages/Purchases/PurchasesListView.xaml")]
public partial class PurchasesListView : MauiView<PurchasesListViewModel>
{
	public PurchasesListView(PurchasesListViewModel vm) : base("PurchasesListView", vm.Route, vm)
	{
		// Builds the controls declared in the XAML after the base constructor has run.
		InitializeComponent();
	}
}
