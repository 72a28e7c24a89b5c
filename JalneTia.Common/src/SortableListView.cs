namespace JalneTia;

/// <summary>
/// List whose rows the user can put in order while EditMode is on (the platform list shows the
/// drag handles); in edit mode taps on rows are not raised as selections.
/// </summary>
public class SortableListView : ListView
{
    public static readonly BindableProperty EditModeProperty = BindableProperty.Create(nameof(EditMode), typeof(bool), typeof(SortableListView), false, propertyChanged: (b, o, n) => ((SortableListView)b).SelectionMode = (bool)n ? ListViewSelectionMode.None : ListViewSelectionMode.Single);

    public bool EditMode
    {
        get => (bool)GetValue(EditModeProperty);
        set => SetValue(EditModeProperty, value);
    }
}
