/*
 * Page that binds its injected view model, then loads XAML.
 */
namespace JalneTia;

public partial class CompanySizeView : MauiView<CompanySizeViewModel>
{

	public CompanySizeView(CompanySizeViewModel viewModel) : base(viewModel)
	{
		// Set first so bindings from XAML start with this context.
		BindingContext = ViewModel;
		InitializeComponent();
	}
}
