/*
 * Code-behind for a template-creation page that loads industry types into a picker, keeps the
 * picked industry in sync with the view model and shows a matching template thumbnail. On
 * appearing, it loads the list, picks an initial industry and only then subscribes to picker and
 * view-model change events, which it unsubscribes on disappearing. Navigation commands and the
 * back button forward to the view model.
 */
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class CreateTemplateView : MauiView<CreateTemplateViewModel>
{
    private ICommand _closeCommand;

    /// <summary>
    /// Created on first access and cached, so bindings always get the same command instance.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(GoBack));

    private ICommand _nextStepCommand;

    public ICommand NextStepCommand => _nextStepCommand ?? (_nextStepCommand = new AsyncRelayCommand(NextStepAsync));

    private List<Industry> _industryTypes;

    public CreateTemplateView(CreateTemplateViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Awaited first so _industryTypes exists before ChangeIndustryOption looks up the view
        // model's IndustryId.
        await SetUpIndustryTypes();
        ChangeIndustryOption();

        // Subscribed only after loading, so setting the initial selection above does not raise
        // these handlers.
        Industry.SelectedItemChanged += ChangeTemplateThumbnail;
        ViewModel.IndustryIdChanged += ChangeIndustryOption;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        ViewModel.IndustryIdChanged -= ChangeIndustryOption;
        Industry.SelectedItemChanged -= ChangeTemplateThumbnail;
    }

    private void GoBack() => ViewModel.GoBack();

    private Task NextStepAsync() => ViewModel.BeginGoToAddLogoViewAsync();

    private async Task SetUpIndustryTypes()
    {
        Industry.FieldToDisplay = "DisplayName";
        _industryTypes = await IndustryTypeHelper.GetIndustryTypes();
        Industry.ItemSource = _industryTypes;

        // When the view model already has an IndustryId, the selection comes from
        // ChangeIndustryOption, not from user information.
        if (ViewModel.IndustryId is not null)
            return;

        ViewModel.Industry = await IndustryTypeHelper.GetIndustryBasedOnUserInformation(_industryTypes);
        Industry.SelectedItem = ViewModel.Industry;

        var displayName = ViewModel.Industry?.DisplayName;
        SetTemplateSource(displayName);
    }

    /// <summary>
    /// Reads ViewModel.Industry rather than the sender, so it depends on the picker having already
    /// updated the view model.
    /// </summary>
    public void ChangeTemplateThumbnail(object sender, EventArgs e)
    {
        SetTemplateSource(ViewModel.Industry.DisplayName);
    }

    private void SetTemplateSource(string displayName)
    {
        TemplateThumbnail.Source = GetThumbnailImageSource(displayName);
    }

    /// <summary>
    /// Tries four paths in order and returns the first that exists: industry plus language,
    /// standard plus language, industry alone, then standard with no existence check. For example,
    /// "Food &amp; Drink" splits into "Food", "", "", "Drink", drops the empties and becomes
    /// "food_drink", giving "&lt;type&gt;_food_drink_en.png" when the language is "EN".
    /// </summary>
    private string GetThumbnailImageSource(string industryName)
    {
        var templateType = ViewModel.TemplateTypes.ToString().ToLower();
        string finalIndustryName;

        if (string.IsNullOrEmpty(industryName))
        {
            finalIndustryName = "empty";
        }
        else
        {
            var words = industryName
                .Split([' ', '.', ',', '&', '\t', '/'])
                .Where(word => !string.IsNullOrEmpty(word.Trim()));

            finalIndustryName = string.Join("_", words).ToLower();
        }

        var imageSourcePath = ImageSourceHelper.GetImageSourcePath(
            $"{templateType}_{finalIndustryName}_{LanguageHelper.CurrentLanguage.ToLower()}.png");

        if (ServiceManager.MediaService.DoesImageExist(imageSourcePath))
            return imageSourcePath;

        imageSourcePath =
            ImageSourceHelper.GetImageSourcePath(templateType + "_standard_" +
                                                 LanguageHelper.CurrentLanguage.ToLower() + ".png");

        if (ServiceManager.MediaService.DoesImageExist(imageSourcePath))
            return imageSourcePath;

        imageSourcePath = ImageSourceHelper.GetImageSourcePath(
            $"{templateType}_{finalIndustryName}.png");

        if (ServiceManager.MediaService.DoesImageExist(imageSourcePath))
            return imageSourcePath;

        return ImageSourceHelper.GetImageSourcePath(
            templateType + "_standard.png");
    }

    private void ChangeIndustryOption()
    {
        // Does nothing before the list is loaded or without an id; an id with no match leaves
        // Industry unchanged.
        if (_industryTypes == null || ViewModel.IndustryId is null)
            return;

        var foundIndustry = _industryTypes.FirstOrDefault(industry => industry.Id == ViewModel.IndustryId.Value);
        if (foundIndustry is not null)
            ViewModel.Industry = foundIndustry;
    }


    /// <summary>
    /// Called for handling pressing android hardware back button
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        var navigationEnabled = ViewModel.AbleToNavigateBack;

        if (navigationEnabled)
            ViewModel.GoBack();

        // Returning true consumes the press; false lets the platform's default back handling run.
        return navigationEnabled;
    }
}
