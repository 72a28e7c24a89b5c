/*
 * A workspace facade that holds a navigation key, badge text and badge colors as bindable
 * properties so they can be set or bound per page. Nothing in this class draws a badge or reads
 * these values; it only stores them for other code.
 */
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia.Common.Pages.Common.Controls.TabbedPage;

public class BadgedNavigationPage : WorkspaceFacade
{
    /// <summary>
    /// Registered under the name NavigationKey, which differs from the field's name, so bindings
    /// must use NavigationKey as the path.
    /// </summary>
    public static BindableProperty PageNavigationKeyProperty = BindableProperty.Create(
        nameof(NavigationKey),
        typeof(PageNavigationKey),
        typeof(BadgedNavigationPage),
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    public static BindableProperty BadgeTextProperty = BindableProperty.Create(
        nameof(BadgeText),
        typeof(string),
        typeof(BadgedNavigationPage),
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    /// <summary>
    /// The badge background defaults to StyleHelper.Laser and the badge text to StyleHelper.White
    /// until set.
    /// </summary>
    public static BindableProperty BadgeBackgroundColorProperty = BindableProperty.Create(
        nameof(BadgeBackgroundColor),
        typeof(Color),
        typeof(BadgedNavigationPage),
        StyleHelper.Laser,
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    public static BindableProperty BadgeTextColorProperty = BindableProperty.Create(
        nameof(BadgeTextColor),
        typeof(Color),
        typeof(BadgedNavigationPage),
        StyleHelper.White,
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    public PageNavigationKey? NavigationKey
    {
        // The stored value is read back as a nullable key.
        get => (PageNavigationKey?)GetValue(PageNavigationKeyProperty);
        set => SetValue(PageNavigationKeyProperty, value);
    }


    public string BadgeText
    {
        get => (string)GetValue(BadgeTextProperty);
        set => SetValue(BadgeTextProperty, value);
    }

    public Color BadgeBackgroundColor
    {
        get => (Color)GetValue(BadgeBackgroundColorProperty);
        set => SetValue(BadgeBackgroundColorProperty, value);
    }

    public Color BadgeTextColor
    {
        get => (Color)GetValue(BadgeTextColorProperty);
        set => SetValue(BadgeTextColorProperty, value);
    }

    /// <summary>
    /// The parameterless constructor lets the page be created first and filled later; the other
    /// passes a root page on to the base facade.
    /// </summary>
    public BadgedNavigationPage() { }

    public BadgedNavigationPage(Page page) : base(page) { }
}
