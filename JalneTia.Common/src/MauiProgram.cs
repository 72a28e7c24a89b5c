using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using JalneTia.Common.Pages.Main;

namespace JalneTia
{
    /// <summary>
    /// Starts the MAUI side of the app: the platform head builds the app from this builder after
    /// adding its own handlers and services.
    /// </summary>
    public static class MauiProgram
    {
        /// <summary>
        /// The effects are added first, before any other configuration.
        /// </summary>
        public static MauiAppBuilder CreateMauiAppBuilder(Action<IEffectsBuilder> configureEffects)
        {
            var builder = MauiApp.CreateBuilder();

            // The application is the MainApplication singleton that RegisterViews adds.
            builder.ConfigureEffects(configureEffects)
                .UseMauiApp(serviceProvider => serviceProvider.GetRequiredService<MainApplication>());

            // The domain context is one for the whole app; screens resolve it from the container.
            builder.Services.AddSingleton<IDomainContext>(_ => MellatraDomainContext.Default);

            return builder;
        }
    }
}
