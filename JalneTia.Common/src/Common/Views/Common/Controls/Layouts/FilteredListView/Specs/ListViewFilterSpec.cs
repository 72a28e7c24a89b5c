namespace JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;

/// <summary>
/// One filter tab of a FilteredListViewLayout: its caption, the key written to SelectedFilterKey
/// when it is picked, whether the user may pick it, and (as its Content) the empty-state view
/// shown for it.
/// </summary>
public class ListViewFilterSpec : ContentView
{
    public static readonly BindableProperty CaptionProperty = BindableProperty.Create(nameof(Caption), typeof(string), typeof(ListViewFilterSpec));
    public static readonly BindableProperty FilterKeyProperty = BindableProperty.Create(nameof(FilterKey), typeof(object), typeof(ListViewFilterSpec));
    public static readonly BindableProperty CanAccessProperty = BindableProperty.Create(nameof(CanAccess), typeof(bool), typeof(ListViewFilterSpec), true);

    public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
    public object FilterKey { get => GetValue(FilterKeyProperty); set => SetValue(FilterKeyProperty, value); }
    public bool CanAccess { get => (bool)GetValue(CanAccessProperty); set => SetValue(CanAccessProperty, value); }
}
