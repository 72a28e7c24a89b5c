namespace JalneTia;

// Input controls drawn without their platform border or underline; the Android head's platform handlers
// remove the border; the controls add only what those handlers read (focus changes, the picker's hint colour and completion).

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
    public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(nameof(PlaceholderTextColor), typeof(Color), typeof(BorderlessPicker), StyleHelper.PlaceholderTextColor);

    /// <summary>Raised by the platform handler once a choice made while focused has closed the picker.</summary>
    public event EventHandler Completed;

    /// <summary>The hint colour shown while nothing is chosen.</summary>
    public Color PlaceholderTextColor
    {
        get => (Color)GetValue(PlaceholderTextColorProperty);
        set => SetValue(PlaceholderTextColorProperty, value);
    }

    public void SetCompleted() => Completed?.Invoke(this, EventArgs.Empty);
}
