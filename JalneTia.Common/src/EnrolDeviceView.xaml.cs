/*
 * Code-behind for a device enrolment screen that takes a mobile number. Each command it exposes
 * hands work to the view model, and every command object is created once, on first access. When
 * the page appears, it awaits the sign-up country data, fills in the number field's country
 * details, then sets the text and gives the field focus. Back presses are always handled here, so
 * the platform never navigates on its own.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Mellatra;
using JalneTia.Common.Views.Common.Behaviors.Modern;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Material;
using JalneTia.Common.Framework.Helpers;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EnrolDeviceView : MauiView<EnrolDeviceViewModel>
{
    
    public EnrolDeviceView(EnrolDeviceViewModel viewModel)
        : base(viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;
    }
    
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // This is awaited so the country fields are set before the number text is assigned and the
        // field is focused.
        await SetUpPhoneCodes();

        MobileNumber.Text = ViewModel.DefaultPhoneNumber;
        MobileNumber?.GetFocus(this, EventArgs.Empty);
    }

    protected override bool OnBackButtonPressed()
    {
        if (!ViewModel.AllowBack)
        {
            // Returning true marks the back press as handled so the platform does not navigate; this view
            // does nothing itself.
            return true;
        }

        // An AsyncRelayCommand built with default options reports it cannot execute while a run is
        // still in progress, so repeated back presses during GoBackAsync are ignored.
        if (CloseCommand.CanExecute(null))
        {
            CloseCommand.Execute(null);
        }
        // True is returned even after executing, because leaving the page is left to the view
        // model.
        return true;
    }

    #region Commands

    private ICommand _closeCommand;

    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);

    private async Task GoBackAsync()
    {
        await ViewModel.GoBackAsync();
    }

    private ICommand _validateMobileNumberCommand;

    public ICommand ValidateMobileNumberCommand =>
        _validateMobileNumberCommand ??= new AsyncRelayCommand(ValidateMobileNumberAsync);

    private Task ValidateMobileNumberAsync()
    {
        return ViewModel.ValidateMobileNumberAsync();
    }
    
    private Task GoToArticleAsync()
    {
        // The support service is looked up anew on each invocation rather than cached.
        return AppContext.GetService<ISupportService>().GoToArticleAsync("360053311613");
    }

    private ICommand _logoutCommand;

    public ICommand LogoutCommand => _logoutCommand ??= new AsyncRelayCommand(LogoutAsync);

    private ICommand _goToArticleCommand;

    public ICommand GoToArticleCommand => _goToArticleCommand ??= new AsyncRelayCommand(GoToArticleAsync);

    private async Task LogoutAsync()
    {
        await ViewModel.LogoutAsync();
    }

    private ICommand _skipForNowCommand;

    public ICommand SkipForNowCommand => _skipForNowCommand ??= new AsyncRelayCommand(SkipForNowAsync);

    private async Task SkipForNowAsync()
    {
        await ViewModel.SkipForNowAsync();
    }

    #endregion


    private async Task SetUpPhoneCodes()
    {
        var data = await SignUpHelper.GetSignUpData();

        // With no data or an empty country list, the country fields and text keep their current
        // values.
        if (data == null || !data.SignupCountries.Any())
            return;

        // If no country matches, both country fields become null and the text is left unchanged.
        // For a match with phone code 44 and an empty MobileNumber, the text becomes "+44".
        var country = data.SignupCountries.FirstOrDefault(c => c.Code == ViewModel.CompanyCountryCode);

        MobileNumber.CountryCode = country?.Code;
        MobileNumber.CountryPhoneCode = country?.PhoneCode;

        if (country != null)
            MobileNumber.Text = string.IsNullOrEmpty(ViewModel.MobileNumber) ? "+" + country.PhoneCode : ViewModel.MobileNumber;
    }
}
