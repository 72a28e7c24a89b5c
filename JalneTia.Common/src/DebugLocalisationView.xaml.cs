/*
 * Code-behind for a language debug page that passes back, save and culture-tap events on to its
 * view model.
 */
using System.Globalization;

namespace JalneTia;

public partial class DebugLocalisationView : MauiView<DebugLocalisationViewModel>
{
	public DebugLocalisationView(DebugLocalisationViewModel viewModel) : base(viewModel)
	{
		BindingContext = viewModel;
		InitializeComponent();
	}

	public void BackButtonClicked(object sender, EventArgs e)
	{
		ViewModel.Cancel();
	}

	protected override bool OnBackButtonPressed()
	{
		ViewModel.Cancel();
		// Returning true marks the hardware back press as handled, so the page does not pop
		// itself.
		return true;
	}

	public void SaveButtonClicked(object sender, EventArgs e)
	{
		ViewModel.ApplyChanges();
	}

	public void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
	{
		// Tapped items that are not culture selections are ignored.
		if (e.Item is not ItemSelection<CultureInfo> vm)
		{
			return;
		}
		
		ViewModel.OnLanguageTapped(vm);
	}
}
