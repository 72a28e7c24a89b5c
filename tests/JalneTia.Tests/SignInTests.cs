using Xunit;

namespace JalneTia.Tests;

/// <summary>Job 1 (issue 9): sign-in through the login screen against the API server stand-in.</summary>
[Collection(ProgramCollection.Name)]
public class SignInTests(ProgramFixture fixture)
{
    [Fact]
    public void Job01_StartUpAndSignIn_WrongPasswordIsRefusedAndTheSeedLoginReachesTheDashboard()
    {
        fixture.SignOut();
        var device = fixture.Device;

        var refused = fixture.Login(ProgramFixture.Email, "not-the-password");
        Assert.Contains("| LoginView ==", refused);
        Assert.Contains(device.Run(() => AppStrings.LoginFailedMessage), refused);
        Assert.False(device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
        device.Back();

        fixture.SignIn();
        Assert.Equal(ProgramFixture.Email, device.Run(() => AppContext.Current.StaffMember.Email), ignoreCase: true);
        Assert.NotEmpty(device.Run(() => AppContext.Current.StartUpDataHelper.StartupData.TaxRates));
        Assert.IsType<WorkshopViewModel>(device.Run(() => device.CurrentPage?.BindingContext));
    }

    [Fact]
    public void Job01_StartUpAndSignIn_SessionIsExtendedFromTheStoredSessionAndLoginIds()
    {
        fixture.SignIn();
        var device = fixture.Device;
        var before = device.Run(() => AppContext.Current.SessionInfo);

        fixture.Run(() => AppContext.Current.AuthenticationHelper.ExtendSessionInBackground());

        var after = device.Run(() => AppContext.Current.SessionInfo);
        Assert.NotSame(before, after);
        Assert.True(after.IsAuthenticated);
        Assert.Equal(before.SessionId, after.SessionId);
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
                staff["DeviceAuthenticationEnabled"] = staff["DeviceAuthenticationSetupCompleted"] = on;
                staff["Mobile"] = "07700 900456";
                store.Save();
            }
        }
        SetUp(true);
        try
        {
            device.Run(() => AppContext.Current.UserSettings.ClearDeviceId());
            Assert.Contains("| DeviceVerificationView ==", fixture.Login(ProgramFixture.Email, ProgramFixture.Password));
            Assert.Contains("07700 900456", device.Screen());
            device.Type("Verification code", login.DeviceCode.Code);
            device.Tap("Submit");
            device.WaitForIdle();

            Assert.True(device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
            Assert.Contains(Guid.Parse(device.Run(() => AppContext.Current.UserSettings.DeviceId)), login.TrustedDevices);
        }
        finally
        {
            SetUp(false);
            fixture.SignOut();
        }
    }
}
