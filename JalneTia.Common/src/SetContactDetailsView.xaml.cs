/*
 * Code-behind for a page that collects an address, email and phone number, passing the close and
 * next-step actions to its view model. Each time the page appears it loads sign-up countries to
 * preset the phone field's country and prefix, then wires the Completed events so finishing one
 * entry moves focus to the next and the phone entry runs the next step. Those handlers are removed
 * when the page disappears. Address search queries place predictions only for text longer than
 * four characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Framework.Helpers;
using JalneTia.Common.Views.Common;
using Mellatra;

namespace JalneTia;

public partial class SetContactDetailsView : MauiView<SetContactDetailsViewModel>
{
    #region Fields

    private ICommand _closeCommand;
    private ICommand _nextStepCommand;
    private List<Country> _countries;

    #endregion

    #region Properties

    /// <summary>
    /// Created on first access and cached in the field, so bindings always get the same command
    /// instance.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(GoBack);

    public ICommand NextStepCommand => _nextStepCommand ??= new AsyncRelayCommand(NextStepAsync);

    public Func<string, Task<string[]>> SearchAddressFunc => SearchAddressAsync;

    #endregion

    #region Constructor

    public SetContactDetailsView(SetContactDetailsViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;
        InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    /// The await means focus setup and event wiring happen only after the sign-up data has loaded.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Set Country
        await SetUpPhoneCodes();

        InitializeFocus();
    }

    private void InitializeFocus()
    {
        if (string.IsNullOrEmpty(ViewModel.Address))
            Address.GetFocus(this, new FocusEventArgs(Address, true));

        // These handlers are added on every appearance, so the matching removals in OnDisappearing
        // keep them from piling up on repeat visits.
        Address.Completed += Email.GetFocus;
        Email.Completed += Phone.GetFocus;
        Phone.Completed += NextButtonClicked;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        Address.Completed -= Email.GetFocus;
        Email.Completed -= Phone.GetFocus;
        Phone.Completed -= NextButtonClicked;
    }

    private void NextButtonClicked(object sender, EventArgs e)
    {
        NextStepCommand.Execute(null);
    }

    private void GoBack()
    {
        ViewModel.GoBack();
    }

    private Task NextStepAsync()
    {
        return ViewModel.BeginDocumentCreatedViewAsync();
    }

    public async Task<string[]> SearchAddressAsync(string text)
    {
        // A four-character input such as "Main" returns no suggestions, while "Mains" triggers the
        // service call.
        if (string.IsNullOrEmpty(text) || text.Length <= 4)
            return [];

        var places = await AppContext.GetService<IGooglePlacesService>().GetPlacesPredictionListAsync(text);
        return places.ToArray();
    }

    private async Task SetUpPhoneCodes()
    {
        var signUpData = await SignUpHelper.GetSignUpData();
        // When there is no data or no countries, the phone fields and cached country list are left
        // unchanged.
        if (signUpData == null || !signUpData.SignupCountries.Any()) return;

        _countries = signUpData.SignupCountries;
        var currentCountryCode = AppContext.Current.StartUpDataHelper.StartupData.Country.Code;
        var defaultCountry =
            _countries.FirstOrDefault(country =>
                country.Code == currentCountryCode);

        // If the startup country is not in the list, both values become null.
        Phone.CountryCode = defaultCountry?.Code;
        Phone.CountryPhoneCode = defaultCountry?.PhoneCode;

        // A phone number already in the view model takes priority; otherwise a country with
        // PhoneCode "1" prefills "+1".
        if (defaultCountry != null && string.IsNullOrEmpty(ViewModel.Phone))
        {
            // Set Default Phone number
            Phone.Text = $"+{defaultCountry.PhoneCode}";
        }
        else if (!string.IsNullOrEmpty(ViewModel.Phone))
        {
            // Set user phone number
            Phone.Text = ViewModel.Phone;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        var ableToNavigateBack = ViewModel.AbleToNavigateBack;
        if (ableToNavigateBack)
            ViewModel.GoBack();

        // Returning true cancels MAUI's default back handling because the view model has navigated
        // itself; false leaves the default behaviour.
        return ableToNavigateBack;
    }

    #endregion
}
