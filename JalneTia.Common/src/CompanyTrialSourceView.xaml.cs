/*
 * Sets up a form that fills its phone field from sign-up country data and selects the trial source
 * whose Id matches the company's stored SourceId. Both happen each time the view appears, with
 * phone setup awaited first. The next-step command passes straight to the view model, and two link
 * handlers open external pages through the platform launcher.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using JalneTia.Common.Framework.Helpers;
using JalneTia.Common.Pages;
using JalneTia.Common.Views.Common.Controls.Material;

namespace JalneTia;

public partial class CompanyTrialSourceView : MauiView<CompanyTrialSourceViewModel>
{
    private ICommand _nextStepCommand;
    /// <summary>
    /// Built on first access and reused afterwards.
    /// </summary>
    public ICommand NextStepCommand => _nextStepCommand ??= new AsyncRelayCommand(GoToNextStepAsync);
    
    public CompanyTrialSourceView(CompanyTrialSourceViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;
        InitializeComponent();
    }
    
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await SetUpPhoneCodes();

        // When CompanyInfo is null or no Id matches, TrialSource gets the default value.
        ViewModel.TrialSource = ViewModel.TrialSourceList.FirstOrDefault(ts =>
            ts.Id == ViewModel.CompanyInfo?.SourceId);
    }

    private async Task SetUpPhoneCodes()
    {
        var signUpData = await SignUpHelper.GetSignUpData();
        if (signUpData == null || !signUpData.SignupCountries.Any())
        {
            return;
        }
        var countryCode = AppContext.Current.StartUpDataHelper.StartupData.Country.Code;
        var currentCountry = signUpData.SignupCountries.FirstOrDefault(c => c.Code == countryCode);
        // If the startup country is not among the sign-up countries, both codes become null and
        // the text is left alone.
        Phone.CountryCode = currentCountry?.Code;
        Phone.CountryPhoneCode = currentCountry?.PhoneCode;
        if (currentCountry != null)
        {
            // With an empty saved phone and PhoneCode 44, the field shows "+44"; a saved number is
            // kept as is.
            Phone.Text = string.IsNullOrEmpty(ViewModel.Phone) ? "+" + currentCountry.PhoneCode : ViewModel.Phone;
        }
    }

    private Task GoToNextStepAsync() => ViewModel.GoToNextStepAsync();

    public void OnTermsLinkClicked(object sender, EventArgs e)
    {
        // Not awaited, so the handler returns before the page opens.
        _ = Launcher.OpenAsync(new Uri(AppStrings.TermsAndConditionsUrl));
    }

    public void OnPrivacyLinkClicked(object sender, EventArgs e)
    {
        _ = Launcher.OpenAsync(new Uri(AppStrings.PrivacyPolicyUrl));
    }
}
