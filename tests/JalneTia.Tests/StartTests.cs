/*
 * Drives the running program through the shared fixture's device and checks the first screen and
 * the login form's message when a required field is left empty.
 */
using Xunit;

namespace JalneTia.Tests;

/// <summary>The program starts on the host from App and MainActivity and shows its first screen.</summary>
[Collection(ProgramCollection.Name)]
public class StartTests(ProgramFixture fixture)
{
    [Fact]
    public void Start_FirstScreenIsPreLoginAndNextWithoutEmailShowsTheProgramsOwnMessage()
    {
        // Signing out first keeps the starting screen independent of what earlier tests in the
        // shared collection left behind.
        fixture.SignOut();
        var device = fixture.Device;

        var screen = device.Screen();
        Assert.StartsWith("== MainActivity | PreLoginView ==", screen);
        Assert.Contains(device.Items, i => i.Id == "SignUpButton" && i.Text == "Create account");
        Assert.Contains(device.Items, i => i.Id == "LoginButton");

        Assert.Contains("| LoginView ==", device.Tap("LoginButton"));
        var afterNext = device.Tap("Next");
        Assert.Contains("| LoginView ==", afterNext);
        // The expected text comes from the program's own strings, so the check follows any change
        // to their wording.
        Assert.Contains(device.Run(() => string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.User_Name)), afterNext);
        device.Back();
    }
}
