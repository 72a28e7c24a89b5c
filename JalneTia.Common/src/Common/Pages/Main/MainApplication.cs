/*
 * Hosts the app's root page and keeps the lifecycle service told when a window becomes active: the
 * constructor installs the main view and applies the global style, and each created window gets
 * activation handlers.
 */
#region

using Microsoft.Maui;
using Microsoft.Maui.Dispatching;
using Mellatra.Core.Infrastructure.Lifecycle.Interfaces;
using JalneTia.Extensions;

#endregion

namespace JalneTia.Common.Pages.Main;

public class MainApplication : Microsoft.Maui.Controls.Application
{
    private readonly ILifecycleService _lifecycleService;

    public MainApplication(MainMauiView mainMauiView, ILifecycleService lifecycleService)
    {
        _lifecycleService = lifecycleService;

        MainPage = mainMauiView;
        this.SetGlobalStyle();
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        var window = base.CreateWindow(activationState);

        // Handlers are attached per window, so every window made through this override reports
        // activation.
        window.Activated += OnActivated;
        window.Deactivated += OnDeactivated;

        return window;
    }

    private void OnActivated(object? sender, EventArgs e)
    {
        // IsActive is set before OnActivated is called, so the flag is already true while that
        // call runs.
        _lifecycleService.IsActive = true;

        _lifecycleService.OnActivated();
    }

    private void OnDeactivated(object? sender, EventArgs e)
    {
    }
}
