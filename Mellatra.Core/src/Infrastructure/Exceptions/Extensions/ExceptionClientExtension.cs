/*
 * Registers the exception reporting client chosen by the Exception:Client setting while the MAUI
 * app is being built. Only the value Raygun is recognised; a missing or different value registers
 * nothing and returns the builder unchanged.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

using Mindscape.Raygun4Net;

using Raygun4Maui;

using Raygun4Net.RaygunLogger;

using Mellatra.Core.Infrastructure.Exceptions.Interfaces;

namespace Mellatra.Core.Infrastructure.Exceptions.Extensions;

public static class ExceptionClientExtension
{
    public static MauiAppBuilder SetupExceptionClient(this MauiAppBuilder appBuilder)
    {
        var configuration = appBuilder.Configuration;

        var client = configuration["Exception:Client"];
        switch (client)
        {
            case "Raygun":
                SetupRaygun(appBuilder, configuration);
                break;
        }

        return appBuilder;
    }

    /// <summary>
    /// Sets up Raygun with the key from configuration, reporting unhandled exceptions and log
    /// entries from Error to Critical, and tags reports with version and build, e.g. "2.3.1 (45)".
    /// </summary>
    private static void SetupRaygun(this MauiAppBuilder appBuilder, IConfiguration configuration)
    {
        var key = configuration["Exception:Raygun:ApiKey"];
#pragma warning disable CA2252

        appBuilder.AddRaygun(new Raygun4MauiSettings
        {
            RaygunSettings = new RaygunSettings
            {
                ApiKey = key,
                CatchUnhandledExceptions = true,
                ApplicationVersion = $"{Microsoft.Maui.ApplicationModel.VersionTracking.CurrentVersion} ({Microsoft.Maui.ApplicationModel.VersionTracking.CurrentBuild})"
            },
            RaygunLoggerConfiguration = new RaygunLoggerConfiguration
            {
                SendDefaultCustomData = true,
                SendDefaultTags = true,
                MinLogLevel = Microsoft.Extensions.Logging.LogLevel.Error,
                MaxLogLevel = Microsoft.Extensions.Logging.LogLevel.Critical
            }
        });
        // Each resolve returns RaygunMauiClient.Current rather than a new client, so consumers
        // share the current Raygun client instead of constructing their own.
        appBuilder.Services.AddTransient<RaygunClient>(_ => RaygunMauiClient.Current);
        appBuilder.Services.AddSingleton<IExceptionClient, RaygunExceptionClient>();
    }
}
