/*
 * Sign-in and session tests drive the app through the shared ProgramFixture, so each test first
 * calls SignOut or SignIn to start from a known state. Screens are checked by the text that Login,
 * Tap, Back and Screen return, such as "| LoginView ==". State is read inside device.Run on the
 * app's main thread. The PIN and device-authentication tests change user settings or stored staff
 * data and put them back in finally blocks, so later tests find the seed login as before.
 */
using Xunit;

namespace JalneTia.Tests;

/// <summary>Job 1: sign-in through the login screen against the API server stand-in.</summary>
[Collection(ProgramCollection.Name)]
public class SignInTests(ProgramFixture fixture)
{
    [Fact]
    public void Job01_StartUpAndSignIn_WrongPasswordIsRefusedAndTheSeedLoginReachesTheDashboard()
    {
        // Signing out first lets Login reach the login screen; Login taps LoginButton when the
        // first screen shows.
        fixture.SignOut();
        var device = fixture.Device;

        // Login returns the screen text after Next is tapped, so both the page name and the
        // refusal message are checked in that text.
        var refused = fixture.Login(ProgramFixture.Email, "not-the-password");
        Assert.Contains("| LoginView ==", refused);
        Assert.Contains(device.Run(() => AppStrings.LoginFailedMessage), refused);
        Assert.False(device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
        // Back closes the login screen as its toolbar back does.
        Assert.Contains("| PreLoginView ==", device.Back());

        // SignIn throws with the screen and device messages when authentication fails, so the
        // checks below run only once signed in.
        fixture.SignIn();
        Assert.Equal(ProgramFixture.Email, device.Run(() => AppContext.Current.StaffMember.Email), ignoreCase: true);
        // A non-empty tax-rate list shows that start-up data was fetched after sign-in.
        Assert.NotEmpty(device.Run(() => AppContext.Current.StartUpDataHelper.StartupData.TaxRates));
        Assert.IsType<WorkshopViewModel>(device.Run(() => device.CurrentPage?.BindingContext));
    }

    [Fact]
    public void Job01_StartUpAndSignIn_FiveWrongPasswordsShowTheAccountLockedScreen()
    {
        fixture.SignOut();
        // Unique adds six characters of a new Guid, and the space becomes a dot, so each run gets
        // its own email address and its own lockout count.
        var email = ProgramFixture.Unique("lee").Replace(" ", ".") + "@example.net";
        lock (fixture.Store.Sync)
        {
            // Store edits are made under store.Sync and written with Save, as the fixture's Store
            // property asks.
            ApiServer.Seed.CreateCompany(fixture.Store, "Locked Trades", "Lee Locked", email, "Right-Answer-12", null, 0, 0);
            fixture.Store.Save();
        }

        // The first four wrong passwords leave the login screen up; the fifth, below, shows the
        // locked screen.
        for (var i = 0; i < 4; i++)
            Assert.Contains("| LoginView ==", fixture.Login(email, "wrong-answer"));
        var locked = fixture.Login(email, "wrong-answer");

        Assert.Contains("| AccountLockedView", locked);
        Assert.False(fixture.Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
        fixture.Device.Tap("Login title");
        // The locked screen's toolbar left button leads back to the first screen.
        Assert.Contains("| PreLoginView ==", fixture.Device.Tap("ToolbarLeftButton"));
    }

    [Fact]
    public void Job01_StartUpAndSignIn_LogoutAtTheFootOfTheSettingsSignsOut()
    {
        fixture.SignIn();
        var device = fixture.Device;
        device.Screen();
        // Settings is reached through the More tab.
        device.Tap("More");
        device.Tap("Settings");

        Assert.Contains("| PreLoginView ==", device.Tap("LogoutButton"));
        Assert.False(device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
    }

    [Fact]
    public void Job01_StartUpAndSignIn_SessionIsExtendedFromTheStoredSessionAndLoginIds()
    {
        fixture.SignIn();
        var device = fixture.Device;
        // The session object is kept to compare it with the one that replaces it.
        var before = device.Run(() => AppContext.Current.SessionInfo);

        fixture.Run(() => AppContext.Current.AuthenticationHelper.ExtendSessionInBackground());

        var after = device.Run(() => AppContext.Current.SessionInfo);
        // Extending swaps in a new SessionInfo but keeps the same SessionId.
        Assert.NotSame(before, after);
        Assert.True(after.IsAuthenticated);
        Assert.Equal(before.SessionId, after.SessionId);
    }

    [Fact]
    public void Job01_StartUpAndSignIn_PinSetOnTheKeypadUnlocksAndAWrongOneIsRefusedWithAMessage()
    {
        fixture.SignIn();
        var device = fixture.Device;
        var settings = device.Run(() => new PrivacyAndSecuritySettingsViewModel(AppContext.Current.MainViewModel.Workspace));
        void Enter(string pin) { foreach (var digit in pin) device.Tap("num_btn_" + digit); }
        try
        {
            // Setting the flag on the view model brings up the keypad, where the PIN is entered
            // twice.
            device.Run(() => settings.IsPinEnabled = true);
            device.Screen();
            Enter("4321");
            Enter("4321");
            Assert.True(device.Run(() => AppContext.Current.UserSettings.IsPinEnabled));

            // The PIN screen the login shows for a saved user with a PIN.
            var login = device.Run(() => new PinViewModel().BeginLoginWithPinAsync(ProgramFixture.Email, null));
            device.Screen();
            Enter("1111");
            Assert.Contains(device.Run(() => AppStrings.IncorrectPin), device.Screen());
            // A wrong PIN leaves the login task pending, so the user can enter the PIN again.
            Assert.False(login.IsCompleted);
            Enter("4321");
            device.WaitForIdle();
            // Item1 of the task's result reports that the PIN login succeeded.
            Assert.True(login.IsCompletedSuccessfully && login.Result.Item1);
        }
        finally
        {
            device.Run(() => AppContext.Current.UserSettings.SetPinEnabled(false));
            fixture.SignOut();
        }
    }

    [Fact]
    public void Job01_StartUpAndSignIn_ChangingThePasswordWithAWrongCurrentOneShowsTheServersRefusal()
    {
        fixture.SignIn();
        var device = fixture.Device;
        device.Run(() => new PrivacyAndSecuritySettingsViewModel(AppContext.Current.MainViewModel.Workspace).ChangePassword());
        device.Screen();
        // Each password row holds its entry field.
        void Type(string row, string text) => device.Type(device.Items.First(i => i.Editable && i.Index > device.Find(row).Index).Index.ToString(), text);
        Type("CurrentPassword", "Not-The-Password-1");
        Type("NewPassword", "Harbour-Lights-77");
        Type("RetypeNewPassword", "Harbour-Lights-77");
        var screen = device.Tap("SaveButton");
        // The refusal is the single validation error on the page's view model, and it must also
        // show on the screen.
        var refusal = device.Run(() => ((device.CurrentPage as IView)?.ViewModel as ChangeCurrentPasswordViewModel)?.ValidationErrors.Single().ErrorMessage);
        Assert.Contains(refusal, screen);
        // Back closes the page and is handled there, so the app stays in front.
        Assert.DoesNotContain("home screen", device.Back());
    }

    [Fact]
    public void Job01_StartUpAndSignIn_DeviceAuthenticationSetUpSignsInOnANewDeviceThroughTheTextedCode()
    {
        fixture.SignOut();
        var device = fixture.Device;
        var store = fixture.Store;
        var login = store.FindLogin(ProgramFixture.Email);
        void SetUp(bool on)
        {
            lock (store.Sync)
            {
                var staff = store.Data.Companies[login.CompanyIds[0]].StaffMemberOf(login.Id);
                // Both flags are set together, and the mobile number is the one the verification
                // screen must show.
                staff["DeviceAuthenticationEnabled"] = staff["DeviceAuthenticationSetupCompleted"] = on;
                staff["Mobile"] = "07700 900456";
                store.Save();
            }
        }
        SetUp(true);
        try
        {
            // Clearing the stored device id makes the app look like a new device, so sign-in goes
            // to verification.
            device.Run(() => AppContext.Current.UserSettings.ClearDeviceId());
            Assert.Contains("| DeviceVerificationView ==", fixture.Login(ProgramFixture.Email, ProgramFixture.Password));
            Assert.Contains("07700 900456", device.Screen());
            // The code is read from the store's login record, which stands for the text message.
            device.Type("Verification code", login.DeviceCode.Code);
            device.Tap("Submit");
            device.WaitForIdle();

            Assert.True(device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
            // After verification, the app's device id is among the login's trusted devices.
            Assert.Contains(Guid.Parse(device.Run(() => AppContext.Current.UserSettings.DeviceId)), login.TrustedDevices);
        }
        finally
        {
            // Device authentication is turned off again so that later sign-ins skip verification.
            SetUp(false);
            fixture.SignOut();
        }
    }
}
