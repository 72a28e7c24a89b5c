/*
 * Builds a code-only page where the user enters a new mobile number, with a toolbar over a hint
 * and a phone-number field. Next first asks the view model to validate the number, then keeps a
 * busy indicator up while the view model sends a code; Cancel and the hardware back button both go
 * back through the view model. When the page appears, the sign-up country list is loaded into the
 * phone field and the field is focused. The field is created during construction and kept in a
 * public field, so it already exists when the appearing handler configures it.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using System.Linq;
using System.Web;
using Mellatra;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using JalneTia.Common.Framework.Helpers;
using JalneTia.Common.Views.Common.Controls.Modern;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia;

public class ChangeMobileNumberView : MauiView<ChangeMobileNumberViewModel>
{
    private readonly IBusyIndicatorService _busyIndicatorService;

    /// <summary>
    /// Each read creates a new command instance; the toolbar binding reads it once, and the
    /// back-button handler gets yet another.
    /// </summary>
    public IAsyncRelayCommand SaveCommand => new AsyncRelayCommand(OnSaveAsync);
    public IAsyncRelayCommand CancelCommand => new AsyncRelayCommand(OnCancelAsync);

    public ListPhoneNumberField NewMobileNumber;

    public ChangeMobileNumberView(ChangeMobileNumberViewModel viewModel) : base(viewModel)
    {
        _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();
        BindingContext = ViewModel;
        Content = Render();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Awaited first so the field is focused only after its countries and prefix are set.
        await SetupPhoneCodes();
        NewMobileNumber?.Focus();
    }

    View Render()
    {
        var grid = new Grid
        {
            RowDefinitions = Rows.Define(Auto, Star),
            Children =
        {
            RenderNavigationBar().Row(0),
            RenderBody().Row(1)
        }
        };
        return grid;
    }

    View RenderNavigationBar()
    {
        return new Toolbar
        {
            Title = AppStrings.ChangeMobileNumberTitle,
            BottomBorderVisible = true,
            BackgroundColor = StyleHelper.NavigationBackgroundColor,
            TitleTextColor = StyleHelper.TextColor,
            LeftButtonVisible = true,
            RightButtonVisible = true,
            RightButtonBackgroundColor = StyleHelper.Blueprint,
            RightButtonText = AppStrings.Next
        }.Bind(Toolbar.LeftButtonCommandProperty, nameof(CancelCommand), source: this)
        .Bind(Toolbar.RightButtonCommandProperty, nameof(SaveCommand), source: this);
    }

    View RenderBody()
    {
        var Grid = new Grid
        {
            RowDefinitions = Rows.Define(Auto, Auto),
            Children =
        {
            RenderHint().Row(0),
            RenderMobileNumber().Row(1),
        }
        }.Fill().BackgroundColor(StyleHelper.Paper);

        return Grid;
    }

    View RenderHint() => new ListInfoHint()
    .FillHorizontal()
    .Top()
    .Bind(ListInfoHint.TextProperty, nameof(ViewModel.CurrentNumberText), Microsoft.Maui.Controls.BindingMode.TwoWay, source: ViewModel);

    BaseListItem RenderMobileNumber()
    {
        NewMobileNumber = new ListPhoneNumberField()
        {
            TitleText = AppStrings.NewMobileNumber,
            TitleTextColor = StyleHelper.TextColor,
            DetailTextColor = StyleHelper.TextColor,
            ShouldHideBottomDividerLine = true,
        }.BackgroundColor(StyleHelper.White).Bind(ListPhoneNumberField.FormattedPhoneNumberProperty, nameof(ViewModel.NewMobileNumber), Microsoft.Maui.Controls.BindingMode.OneWayToSource, source: ViewModel);

        return NewMobileNumber;
    }

    async Task OnSaveAsync()
    {
        // An invalid number stops the save here, so no busy indicator is shown and no code is
        // sent.
        bool valid = ViewModel.ValidateMobileNumber();

        if(!valid)
        {
            return;
        }

        await _busyIndicatorService.ShowAsync(AppStrings.SendingCode);
        await ViewModel.SendCodeAsync();
        await _busyIndicatorService.HideAsync();
    }

    async Task OnCancelAsync()
    {
        await ViewModel.GoBack();
    }

    protected override bool OnBackButtonPressed()
    {
        if (CancelCommand.CanExecute(null))
            CancelCommand.Execute(null);
        // The cancel command closes the page, so the back press is handled.
        return true;
    }

    async Task SetupPhoneCodes()
    {
        var data = await SignUpHelper.GetSignUpData();

        // Without data or with no countries, the field keeps its defaults.
        if (data == null || !data.SignupCountries.Any())
        {
            return;
        }

        NewMobileNumber.Countries = data.SignupCountries;
        NewMobileNumber.CountryCode = ViewModel.CompanyCountryCode;

        // If no country's Code matches the company code, the prefilled text is left unchanged.
        var country = data.SignupCountries.FirstOrDefault(country => country.Code == ViewModel.CompanyCountryCode);

        if (country == null)
        {
            return;
        }

        // An empty number with PhoneCode 44 prefills "+44"; otherwise the number already held by
        // the view model is shown.
        NewMobileNumber.DetailText = string.IsNullOrEmpty(ViewModel.NewMobileNumber) ? "+" + country?.PhoneCode : ViewModel.NewMobileNumber;
    }
}
