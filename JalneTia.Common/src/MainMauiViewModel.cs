namespace JalneTia;

/// <summary>
/// Represents the view model for the main screen of the MAUI app.
/// </summary>
public class MainMauiViewModel : MainViewModel
{
    /// <summary>
    /// Forwards all four services unchanged to MainViewModel, adding no behaviour of its own.
    /// </summary>
    public MainMauiViewModel(IPageNavigationService pageNavigationService, IDeepLinkHandler deepLinkHandler, IRouteService routeService, INotificationHandler notificationHandler) : base(pageNavigationService, deepLinkHandler, routeService, notificationHandler) { }
}
