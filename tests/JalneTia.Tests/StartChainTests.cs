/*
 * Builds the app the way the Android start-up does, without the Android head's handlers and native
 * services, then checks that AppContext hands out the services of the built provider. Services are
 * registered on the builder, the app is built, and only then is the provider given to AppContext;
 * the asserts read through it.
 */
using JalneTia.Common.Application;
using JalneTia.Common.Data.Repositories.Settings;
using JalneTia.Common.Data.Repositories.StaffMembers.DataSource;
using Mellatra.Core.Data.Repositories.Settings.DataSources.Interfaces;
using Mellatra.Core.Data.Repositories.StaffMembers.DataSources.Interfaces;
using Mellatra.Core.Infrastructure.Network;
using Mellatra.Core.Infrastructure.Network.Interfaces;
using Xunit;

namespace JalneTia.Tests;

public class StartChainTests
{
    [Fact]
    public void Start_MauiProgramBuildsTheAppAndAppContextHandsOutTheProgramsOwnServices()
    {
        // As App.CreateMauiApp (JalneTia.Android) does, less the Android head's handlers and native services.
        var builder = MauiProgram.CreateMauiAppBuilder(_ => { });
        // Registration runs before Build so that these services are part of the provider that
        // Build creates.
        AppContext.Current.SetupServices(builder.Services);
        var mauiApp = builder.Build();
        AppContext.Current.SetServiceProvider(mauiApp.Services);

        Assert.Same(mauiApp.Services, AppContext.ServiceProvider);
        Assert.Same(MellatraDomainContext.Default, AppContext.GetService<IDomainContext>());
        Assert.IsType<CookieStorage>(AppContext.GetService<ICookieStorage>());
        // Resolving twice and comparing identity checks that cookie storage is one shared
        // instance.
        Assert.Same(AppContext.GetService<ICookieStorage>(), AppContext.GetService<ICookieStorage>());
        Assert.IsType<StaffMemberLegacyDataSource>(AppContext.GetService<IStaffMemberLegacyDataSource>());
        Assert.IsType<TaxRateSettingLegacyDataSource>(AppContext.GetService<ITaxRateSettingLegacyDataSource>());
        // AppContext itself is expected to act as the current staff member provider.
        Assert.Same(AppContext.Current, AppContext.GetService<ICurrentStaffMemberProvider>());
    }
}
