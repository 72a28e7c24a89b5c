/*
 * Lays out the page from XAML with a preferred size of 380 by 600. Its web view navigation handler
 * cancels in-page loading of http links whose host is not matched by _wistiaRegex and opens them
 * in the system browser. Addresses that fail to parse are also cancelled.
 */
using System.Drawing;
using System.Text.RegularExpressions;

namespace JalneTia;

public partial class ZendeskView : MauiView<ZendeskViewModel>, IPreferredSize
{
    private readonly Regex _wistiaRegex = new(
        @"^fast\.wistia\.(net|com)$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant
    );

    public ZendeskView(ZendeskViewModel viewModel)
        : base(viewModel)
    {
        // Set before InitializeComponent so the XAML bindings resolve against the view model.
        BindingContext = viewModel;

        InitializeComponent();
    }

    public System.Drawing.Size PreferredSize { get; } = new(380, 600);

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        // Returning true marks the back press as handled.
        return true;
    }

    public void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
    {
        try
        {
            var uri = new Uri(e.Url);

            if (uri.Scheme.StartsWith("http") && !_wistiaRegex.IsMatch(uri.Host))
            {
                e.Cancel = true;
                Browser.Default.OpenAsync(uri);
            }
        }
        catch (Exception)
        {
            e.Cancel = true;
        }
    }
}
