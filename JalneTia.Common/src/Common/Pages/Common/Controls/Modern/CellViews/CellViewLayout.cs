/*
 * Holds the bindable state that code-built list rows share, with no layout or behaviour of its
 * own. Each property only wraps GetValue and SetValue, so a value from a binding, a style or code
 * lands in the same store and raises the usual property-changed notification that a subclass can
 * react to.
 */
namespace JalneTia.Common.Pages.Common.Controls.Modern.CellViews;

/// <summary>
/// Base of the list rows built in code: the title and detail texts with their colours, the
/// required mark, and the tap event. CanInteract is cleared by a row while it handles a tap.
/// </summary>
public class CellViewLayout : ContentView
{
    public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(CellViewLayout));
    public static readonly BindableProperty DetailTextProperty = BindableProperty.Create(nameof(DetailText), typeof(string), typeof(CellViewLayout));
    /// <summary>
    /// Both text colours default to StyleHelper.TextColor, so a row that sets neither shows title
    /// and detail in the same colour; only setting DetailTextColor tells them apart.
    /// </summary>
    public static readonly BindableProperty TitleTextColorProperty = BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(CellViewLayout), StyleHelper.TextColor);
    public static readonly BindableProperty DetailTextColorProperty = BindableProperty.Create(nameof(DetailTextColor), typeof(Color), typeof(CellViewLayout), StyleHelper.TextColor);
    public static readonly BindableProperty DisabledTextColorProperty = BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(CellViewLayout), StyleHelper.DisabledTextColor);
    /// <summary>
    /// Defaults to false, so a row shows no required mark unless it is asked for.
    /// </summary>
    public static readonly BindableProperty IsRequiredProperty = BindableProperty.Create(nameof(IsRequired), typeof(bool), typeof(CellViewLayout), false);
    /// <summary>
    /// Defaults to true, so a new row accepts taps until something clears it.
    /// </summary>
    public static readonly BindableProperty CanInteractProperty = BindableProperty.Create(nameof(CanInteract), typeof(bool), typeof(CellViewLayout), true);

    public string TitleText
    {
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }

    public string DetailText
    {
        get => (string)GetValue(DetailTextProperty);
        set => SetValue(DetailTextProperty, value);
    }

    public Color TitleTextColor
    {
        get => (Color)GetValue(TitleTextColorProperty);
        set => SetValue(TitleTextColorProperty, value);
    }

    public Color DetailTextColor
    {
        get => (Color)GetValue(DetailTextColorProperty);
        set => SetValue(DetailTextColorProperty, value);
    }

    public Color DisabledTextColor
    {
        get => (Color)GetValue(DisabledTextColorProperty);
        set => SetValue(DisabledTextColorProperty, value);
    }

    public bool IsRequired
    {
        get => (bool)GetValue(IsRequiredProperty);
        set => SetValue(IsRequiredProperty, value);
    }

    public bool CanInteract
    {
        get => (bool)GetValue(CanInteractProperty);
        set => SetValue(CanInteractProperty, value);
    }
}
