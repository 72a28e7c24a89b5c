/*
 * Code-behind for a XAML view, typed by its base class to BillingRateDetailViewModel.
 */
namespace JalneTia;

public partial class BillingRateDetailView : MauiView<BillingRateDetailViewModel>
{
	/// <summary>
	/// Constructor
	/// </summary>
	public BillingRateDetailView()
	{
		// Builds the elements declared in the matching XAML markup.
		InitializeComponent();
	}
}
