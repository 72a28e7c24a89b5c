namespace JalneTia;

// Input controls drawn without their platform border or underline; the platform handlers (004)
// remove the border, the controls themselves add nothing to their base.

public class BorderlessEntry : Entry
{
    public event EventHandler<FocusEventArgs> FocusChanged;

    protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        // Raised on gaining and losing focus alike, carrying the new state, as EditorEx does.
        if (propertyName == nameof(IsFocused))
        {
            FocusChanged?.Invoke(this, new FocusEventArgs(this, IsFocused));
        }
    }
}

public class BorderlessNumericEntry : BorderlessEntry
{
}

public class BorderlessPlacesEntry : BorderlessEntry
{
}

public class BorderlessDatePicker : DatePicker
{
}

public class BorderlessTimePicker : TimePicker
{
}

public class BorderlessPicker : Picker
{
}
