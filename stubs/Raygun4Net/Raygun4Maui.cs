// Stand-in for Raygun4Maui (the MAUI host integration of Raygun4Net), which is not served here. With
// CatchUnhandledExceptions on, an unhandled exception (the app domain's, or one Android raises from the main looper)
// is sent as a report.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Hosting;
using Mindscape.Raygun4Net;
using Raygun4Net.RaygunLogger;

namespace Raygun4Net.RaygunLogger
{
    public class RaygunLoggerConfiguration
    {
        public bool SendDefaultCustomData { get; set; }
        public bool SendDefaultTags { get; set; }
        public LogLevel MinLogLevel { get; set; }
        public LogLevel MaxLogLevel { get; set; }
    }
}

namespace Raygun4Maui
{
    public class Raygun4MauiSettings
    {
        public RaygunSettings RaygunSettings { get; set; }
        public RaygunLoggerConfiguration RaygunLoggerConfiguration { get; set; }
    }

    public interface IRaygunMauiUserProvider
    {
        RaygunIdentifierMessage GetUser();
        void SetUser(RaygunIdentifierMessage user);
    }

    /// <summary>
    /// Keeps the current user on the shared client, so each report names it.
    /// </summary>
    public class RaygunMauiUserProvider : IRaygunMauiUserProvider
    {
        public RaygunIdentifierMessage GetUser() => RaygunMauiClient.Current.UserInfo;

        public void SetUser(RaygunIdentifierMessage user) => RaygunMauiClient.Current.UserInfo = user;
    }

    public class RaygunMauiClient : RaygunClient
    {
        private static RaygunMauiClient _current;

        public RaygunMauiClient(RaygunSettings settings) : base(settings)
        {
        }

        public static new RaygunMauiClient Current => _current ??= new RaygunMauiClient(new RaygunSettings());

        internal static void Attach(RaygunMauiClient client) => _current = client;
    }

    public static class RaygunMauiExtensions
    {
        public static MauiAppBuilder AddRaygun(this MauiAppBuilder builder, Raygun4MauiSettings settings)
        {
            var client = new RaygunMauiClient(settings.RaygunSettings ?? new RaygunSettings());
            RaygunMauiClient.Attach(client);
            if (settings.RaygunSettings?.CatchUnhandledExceptions == true)
            {
                AppDomain.CurrentDomain.UnhandledException += (_, e) => client.Send(e.ExceptionObject as Exception);
                Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += (_, e) => client.Send(e.Exception);
            }

            builder.Services.AddSingleton<IRaygunMauiUserProvider, RaygunMauiUserProvider>();
            return builder;
        }
    }
}
