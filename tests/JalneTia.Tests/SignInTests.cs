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
    public void Job01_StartUpAndSignIn_FiveWrongPasswordsShowTheAccountLockedScreen()
    {
        fixture.SignOut();
        var email = ProgramFixture.Unique("lee").Replace(" ", ".") + "@example.net";
        lock (fixture.Store.Sync)
        {
            ApiServer.Seed.CreateCompany(fixture.Store, "Locked Trades", "Lee Locked", email, "Right-Answer-12", null, 0, 0);
            fixture.Store.Save();
        }

        for (var i = 0; i < 4; i++)
            Assert.Contains("| LoginView ==", fixture.Login(email, "wrong-answer"));
        var locked = fixture.Login(email, "wrong-answer");

        Assert.Contains("| AccountLockedView", locked);
        Assert.False(fixture.Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
        fixture.Device.Tap("Login title");
        Assert.Contains("| PreLoginView ==", fixture.Device.Tap("ToolbarLeftButton"));
    }

    [Fact]
    public void Job01_StartUpAndSignIn_LogoutAtTheFootOfTheSettingsSignsOut()
    {
        fixture.SignIn();
        var device = fixture.Device;
        device.Screen();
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
        var before = device.Run(() => AppContext.Current.SessionInfo);

        fixture.Run(() => AppContext.Current.AuthenticationHelper.ExtendSessionInBackground());

        var after = device.Run(() => AppContext.Current.SessionInfo);
        Assert.NotSame(before, after);
        Assert.True(after.IsAuthenticated);
        Assert.Equal(before.SessionId, after.SessionId);
    }
}
