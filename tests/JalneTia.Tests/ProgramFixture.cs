using System.Net;
using System.Net.Sockets;
using Host;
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
        if (Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true))
            return;
        Device.Run(() => AppContext.GetViewModel<LoginViewModel>().BeginLogin(null));
        Device.WaitForIdle();
        Device.Run(() =>
        {
            var login = AppContext.GetViewModel<LoginViewModel>();
            login.UserName = Email;
            login.Password = Password;
        });
        Device.Run(() => AppContext.GetViewModel<LoginViewModel>().ProcessLoginRequest()).Wait();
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
