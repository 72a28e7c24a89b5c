/*
 * Code-behind for a page that binds itself to its view model, routes the close and next-step
 * commands to view-model navigation, and fills the Industry control each time the page appears.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Material;

namespace JalneTia;

public partial class JobCompanyDetailsView : MauiView<JobCompanyDetailsViewModel>
{
	/// <summary>
	/// Created on first access and then cached, so every binding gets the same command instance.
	/// </summary>
	public ICommand CloseCommand => _closeCommand ??= new RelayCommand(GoBack);
	private ICommand _closeCommand;

    public ICommand NextStepCommand => _nextStepCommand ??= new AsyncRelayCommand(NextStepAsync);
    private ICommand _nextStepCommand;

    private List<Industry> _industryTypes;
    public JobCompanyDetailsView(JobCompanyDetailsViewModel viewModel)
        : base(viewModel)
    {
        this.BindingContext = ViewModel;

        InitializeComponent();
    }

    /// <summary>
    /// Being an async void override, the industry load runs without the page waiting for it.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        await SetUpIndustryTypes();
    }

    private void GoBack()
    {
        ViewModel.GoBack();
    }

    private Task NextStepAsync()
    {
        return ViewModel.GotoNextPageAsync();
    }

	private async Task SetUpIndustryTypes()
    {
        Industry.FieldToDisplay = "DisplayName";
        // The fetched list is kept so the default lookup below chooses from the same items the
        // control shows.
        _industryTypes = await IndustryTypeHelper.GetIndustryTypes();
        Industry.ItemSource = _industryTypes;
        ViewModel.Industry = await IndustryTypeHelper.GetIndustryBasedOnUserInformation(_industryTypes);
        // The default is set on the view model first and then shown as selected, so both agree.
        Industry.SelectedItem = ViewModel.Industry;
    }

    protected override bool OnBackButtonPressed()
    {
        // When navigation is allowed, the view model navigates and true marks the press handled;
        // otherwise false leaves platform back handling in place.
        var result = ViewModel.AbleToNavigateBack;

        if (result)
        {
            ViewModel.GoBack();
        }

        return result;
    }
}
