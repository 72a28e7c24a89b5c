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
}
