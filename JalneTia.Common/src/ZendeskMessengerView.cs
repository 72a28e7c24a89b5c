/*
 * Builds a page with a toolbar above a full-size web view whose source is bound to the view
 * model's WebViewSource. When the web view starts a navigation to an http or https address whose
 * host is not matched by _wistiaRegex, the view cancels it and hands the address to the browser
 * service. Other addresses load inside the page. The toolbar's left button and the hardware back
 * button both run CancelCommand, which asks the view model to close the view. The Navigating
 * handler attached while rendering is detached in OnDispose.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using JalneTia;
using JalneTia.Common.Views.Common.Controls.Modern;
using Mellatra.Core.Infrastructure.Browser.Interfaces;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia;

public class ZendeskMessengerView : MauiView<ZendeskMessengerViewModel>
{
    private readonly IBrowserService _browser;
    /// <summary>
    /// Anchored at both ends, so only the exact host matches, in any letter case; a subdomain in
    /// front of it does not match.
    /// </summary>
    private readonly Regex _wistiaRegex = new(
        @"^fast\.wistia\.(net|com)$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant
    );

    private CustomWebView _webView;

    /// <summary>
    /// The getter creates a new command on each read, so the toolbar binding and the back-button
    /// handler each use their own instance.
    /// </summary>
    public IAsyncRelayCommand CancelCommand => new AsyncRelayCommand(OnCancelAsync);

    public ZendeskMessengerView(ZendeskMessengerViewModel viewModel)
        : base(viewModel)
    {
        _browser = AppContext.GetService<IBrowserService>();

        BindingContext = ViewModel;

        // Keeps the iOS layout inside the safe area.
        this.On<iOS>().SetUseSafeArea(true);

        // Content is built here, so _webView is set before OnDispose can run.
        Content = Render();
    }

    private View Render()
    {
        var grid = new Grid
        {
            RowDefinitions = Rows.Define(Auto, Star),
            Children =
            {
                RenderNavigationBar().Row(0),
                RenderBody().Row(1),
            },
        };

        return grid;
    }

    private View RenderNavigationBar()
    {
        var navBar = new Toolbar()
        {
            Title = AppStrings.HelpAndSupport,
            BottomBorderVisible = true,
            BackgroundColor = StyleHelper.NavigationBackgroundColor,
            TitleTextColor = StyleHelper.TextColor,
            LeftButtonVisible = true,
            RightButtonVisible = false,
        }.Bind(Toolbar.LeftButtonCommandProperty, nameof(CancelCommand), source: this);

        return navBar;
    }

    private View RenderBody()
    {
        // The web view fills the star row, and any change to WebViewSource on the view model
        // navigates it.
        _webView = new CustomWebView().Fill().Bind(WebView.SourceProperty, nameof(ViewModel.WebViewSource), source: ViewModel);

        _webView.Navigating += OnNavigating;

        return _webView;
    }

    private void OnNavigating(object sender, WebNavigatingEventArgs e)
    {
        try
        {
            var url = e.Url;

            // For a non-http scheme or a matched host, e.Cancel stays false and the page loads in
            // place.
            if (!IsValidUrl(url))
            {
                return;
            }

            e.Cancel = true;

            _browser.OpenAsync(url);
        }
        catch
        {
            // Any exception, such as a relative or malformed address rejected by Uri, cancels the
            // navigation instead of loading it.
            e.Cancel = true;
        }
    }

    private bool IsValidUrl(string url)
    {
        var uri = new Uri(url);

        return uri.Scheme.StartsWith("http") && !_wistiaRegex.IsMatch(uri.Host);
    }

    private async Task OnCancelAsync()
    {
        await ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }

    protected override bool OnBackButtonPressed()
    {
        if (this.CancelCommand.CanExecute(null))
        {
            this.CancelCommand.Execute(null);
        }

        // Returning true stops the platform from also handling the back press while the close runs.
        return true;
    }

    protected override void OnDispose()
    {
        // Detaching stops the disposed view from receiving web view navigation events.
        _webView.Navigating -= OnNavigating;

        base.OnDispose();
    }
}
