/*
 * Base row for XAML lists that only holds state: eight bindable properties, each forwarding its
 * change to a virtual hook that does nothing here. A subclass builds its own labels and divider
 * and overrides the hooks to restyle them. One tap recognizer on the layout forwards taps to
 * OnCellTapped.
 */
namespace JalneTia;

/// <summary>
/// Base of the XAML list rows: the title and detail texts with their colours, the required mark,
/// the disabled state and the divider line under the row. Each change is handed to a virtual
/// callback so a row updates its own labels; a tap anywhere on the row calls OnCellTapped.
/// </summary>
public class BaseListItem : StackLayout
{
    /// <summary>
    /// Each lambda casts the bindable to BaseListItem and passes the same three arguments to the
    /// matching virtual, so an override sees the old and new values.
    /// </summary>
    public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(BaseListItem), propertyChanged: (b, o, n) => ((BaseListItem)b).OnTitleTextPropertyChanged(b, o, n));
    /// <summary>
    /// DetailText binds two-way by default, so a row that changes its own detail text writes the
    /// value back to the bound source.
    /// </summary>
    public static readonly BindableProperty DetailTextProperty = BindableProperty.Create(nameof(DetailText), typeof(string), typeof(BaseListItem), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: (b, o, n) => ((BaseListItem)b).OnDetailTextChanged(b, o, n));
    /// <summary>
    /// Both text colours and the disabled colour default to StyleHelper values when a row sets
    /// none.
    /// </summary>
    public static readonly BindableProperty TitleTextColorProperty = BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(BaseListItem), StyleHelper.TextColor, propertyChanged: (b, o, n) => ((BaseListItem)b).OnTitleTextColorChanged(b, o, n));
    public static readonly BindableProperty DetailTextColorProperty = BindableProperty.Create(nameof(DetailTextColor), typeof(Color), typeof(BaseListItem), StyleHelper.TextColor, propertyChanged: (b, o, n) => ((BaseListItem)b).OnDetailTextColorChanged(b, o, n));
    public static readonly BindableProperty DisabledTextColorProperty = BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(BaseListItem), StyleHelper.DisabledTextColor, propertyChanged: (b, o, n) => ((BaseListItem)b).OnDisabledTextColorChanged(b, o, n));
    public static readonly BindableProperty IsRequiredProperty = BindableProperty.Create(nameof(IsRequired), typeof(bool), typeof(BaseListItem), false, propertyChanged: (b, o, n) => ((BaseListItem)b).OnIsRequiredPropertyChanged(b, o, n));
    /// <summary>
    /// IsDisabled only reaches OnDisabledStateChanged; nothing here greys the row or stops taps.
    /// </summary>
    public static readonly BindableProperty IsDisabledProperty = BindableProperty.Create(nameof(IsDisabled), typeof(bool), typeof(BaseListItem), false, propertyChanged: (b, o, n) => ((BaseListItem)b).OnDisabledStateChanged(b, o, n));
    public static readonly BindableProperty ShouldHideBottomDividerLineProperty = BindableProperty.Create(nameof(ShouldHideBottomDividerLine), typeof(bool), typeof(BaseListItem), false, propertyChanged: (b, o, n) => ((BaseListItem)b).OnShouldHideBottomDividerLineStateChanged(b, o, n));

    /// <summary>
    /// The recognizer is attached to the layout itself rather than to a child, so the row's tap is
    /// handled in one place.
    /// </summary>
    public BaseListItem()
    {
        var tapGestureRecognizer = new TapGestureRecognizer();
        // Taps go to OnCellTapped whether or not IsDisabled is set; an override that must ignore
        // disabled rows has to check the flag itself.
        tapGestureRecognizer.Tapped += (s, e) => OnCellTapped(s, e);
        GestureRecognizers.Add(tapGestureRecognizer);
    }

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

    public bool IsDisabled
    {
        get => (bool)GetValue(IsDisabledProperty);
        set => SetValue(IsDisabledProperty, value);
    }

    public bool ShouldHideBottomDividerLine
    {
        get => (bool)GetValue(ShouldHideBottomDividerLineProperty);
        set => SetValue(ShouldHideBottomDividerLineProperty, value);
    }

    /// <summary>
    /// Empty here, so a row that does not override this does nothing when tapped.
    /// </summary>
    protected virtual void OnCellTapped(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// These hooks run only when a value actually changes; a default value that is never set never
    /// calls them, so an override must also apply the starting state itself.
    /// </summary>
    protected virtual void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    protected virtual void OnDetailTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    protected virtual void OnTitleTextColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    protected virtual void OnDetailTextColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    protected virtual void OnDisabledTextColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    protected virtual void OnIsRequiredPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    protected virtual void OnDisabledStateChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    /// <summary>
    /// A row has to draw and hide its own divider line in this hook, because the base class draws
    /// none.
    /// </summary>
    protected virtual void OnShouldHideBottomDividerLineStateChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }
}
