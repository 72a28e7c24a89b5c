using System.Net;
using System.Net.Sockets;
using Host;
using Newtonsoft.Json.Linq;
using Device = Host.Device;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// The program as a phone runs it: the API server stand-in on a free loopback port with its own data file, and the
/// host device starting the app (App, MainActivity) against it. One program for the whole test run.
/// </summary>
public sealed class ProgramFixture : IDisposable
{
    public const string Email = "owner@example.com";
    public const string Password = "Lantern-Harbour-42";

    public string DataDir { get; } = Directory.CreateTempSubdirectory("jalnetia-tests-").FullName;
    public string ApiUrl { get; }
    public Device Device { get; }
    /// <summary>The API server stand-in's data, for a test that sets up its own input there (lock its Sync, then Save).</summary>
    public ApiServer.Store Store => ApiServer.Store.Opened;

    public ProgramFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        ApiUrl = $"http://127.0.0.1:{port}";

        var server = typeof(ApiServer.Store).Assembly.EntryPoint;
        var args = new[] { "--urls", ApiUrl, "--DataFile", Path.Combine(DataDir, "api-server.json") };
        new Thread(() => server.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
        WaitForPort(port);

        Device = Device.Start(new DeviceOptions { ApiUrl = ApiUrl, DataDir = DataDir });
    }

    /// <summary>Signs in through the login screen, as a user does, unless the app is already signed in.</summary>
    public void SignIn()
    {
        Reopen();
        if (Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true))
        {
            CloseModals();
            return;
        }
        Login(Email, Password);
        if (!Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true))
            throw new InvalidOperationException("sign-in failed:\n" + Device.Screen() + string.Join("\n", Device.Messages));
    }

    /// <summary>Types the login into the login screen (opened from the first screen when it shows) and taps Next.</summary>
    public string Login(string email, string password)
    {
        Reopen();
        Device.Screen();
        if (Device.Find("LoginButton") != null)
            Device.Tap("LoginButton");
        Device.Type("User name", email);
        Device.Type("Password", password);
        return Device.Tap("Next");
    }

    /// <summary>Signs out through the program's own logout, back to the first screen.</summary>
    public void SignOut()
    {
        Reopen();
        if (Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true))
            Device.Run(() => AppContext.Current.AuthenticationHelper.LogoutAsync(false, null)).Wait();
        Device.WaitForIdle();
    }

    /// <summary>Opens the app again from its launcher icon when an earlier test's Back at its root left it in the background.</summary>
    private void Reopen() => Device.Run(Android.App.ActivityThread.MoveTaskToFront);

    /// <summary>Runs an action on the app's main thread and waits for it and for what it set going.</summary>
    public T Run<T>(Func<Task<T>> action)
    {
        var result = Device.Run(action).GetAwaiter().GetResult();
        Device.WaitForIdle();
        return result;
    }

    public void Run(Func<Task> action) => Run(async () => { await action(); return true; });

    /// <summary>The entities of a type the API server stand-in has stored in its data file.</summary>
    public List<JObject> Stored(string type) =>
        ((JObject)JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "api-server.json")))["Companies"]).Properties()
        .SelectMany(c => ((JObject)c.Value["Entities"]?[type])?.Properties().Select(p => (JObject)p.Value) ?? []).ToList();

    public static string Unique(string text) => text + " " + Guid.NewGuid().ToString("N")[..6];

    /// <summary>Closes the screens an earlier test left open over the main page.</summary>
    private void CloseModals()
    {
        Device.Run(async () =>
        {
            var navigation = Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault()?.Page?.Navigation;
            while (navigation?.ModalStack.Count > 0)
                await navigation.PopModalAsync(false);
        }).Wait();
        Device.WaitForIdle();
    }

    static void WaitForPort(int port)
    {
        for (var i = 0; i < 300; i++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException("the API server stand-in did not start");
    }

    public void Dispose()
    {
    }
}

[CollectionDefinition(Name)]
public sealed class ProgramCollection : ICollectionFixture<ProgramFixture>
{
    public const string Name = "program";
}
