/*
 * Keeps a nullable DateTime and a time picker in step, with a label standing in for the picker
 * while the row is disabled. Refresh writes the value's time into the picker and the label and
 * applies disabled and required states. A picker time change writes back into TimeValue, which
 * calls Refresh again; that second pass finds the times already equal and stops.
 */
namespace JalneTia;

/// <summary>
/// List row for a time of day: the title on the left and a time picker on the right. TimeValue
/// keeps its date and takes the picked time (today's date when it had no value); a disabled row
/// shows the time read-only.
/// </summary>
public class ListTimePickerView : BaseListItem, IValidateView
{
    /// <summary>
    /// Two-way, so a time picked here is written back to the bound source.
    /// </summary>
    public static readonly BindableProperty TimeValueProperty = BindableProperty.Create(nameof(TimeValue), typeof(DateTime?), typeof(ListTimePickerView), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ListTimePickerView)b).Refresh());
    public static readonly BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(ListTimePickerView), propertyChanged: (b, o, n) => ((ListTimePickerView)b).ErrorBox.ValidationText = (string)n);

    private readonly Span TitleSpan = new Span();
    private readonly Span RequiredField = new Span { TextColor = StyleHelper.Laser };
    private readonly BorderlessTimePicker TimePicker = new BorderlessTimePicker { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
    /// <summary>
    /// Shares the picker's grid cell; Refresh shows one of the two at a time.
    /// </summary>
    private readonly Label DisabledLabel = new Label { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
    private readonly ErrorBox ErrorBox = new ErrorBox { HorizontalOptions = LayoutOptions.Fill };
    private readonly BoxView BottomDividerLine = new BoxView { HeightRequest = 1, BackgroundColor = StyleHelper.Aluminium };

    public ListTimePickerView()
    {
        Spacing = 0;
        BackgroundColor = StyleHelper.White;
        var grid = new Grid
        {
            Padding = new Thickness(12, 0),
            MinimumHeightRequest = 44,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }
        };
        grid.Add(new Label { VerticalOptions = LayoutOptions.Center, FormattedText = new FormattedString { Spans = { TitleSpan, new Span { Text = " " }, RequiredField } } }, 0);
        grid.Add(TimePicker, 1);
        grid.Add(DisabledLabel, 1);
        Children.Add(grid);
        Children.Add(ErrorBox);
        Children.Add(BottomDividerLine);

        TimePicker.PropertyChanged += (s, e) =>
        {
            // The pattern test also skips a null time from the picker.
            if (e.PropertyName == Microsoft.Maui.Controls.TimePicker.TimeProperty.PropertyName && TimePicker.Time is TimeSpan time)
            {
                // A value on some day at 09:00 and a picked 14:30 give that same day at 14:30;
                // with no value, today at 14:30.
                var date = (TimeValue ?? DateTime.Today).Date;
                // Refresh setting the picker time raises this handler; the equal time stops a
                // write back into TimeValue.
                if (TimeValue?.TimeOfDay != time)
                {
                    TimeValue = date + time;
                }
            }
        };
        // Brings the visibility and title colour into line with the initial state, since the
        // callbacks have not run yet.
        Refresh();
    }

    public DateTime? TimeValue
    {
        get => (DateTime?)GetValue(TimeValueProperty);
        set => SetValue(TimeValueProperty, value);
    }

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    private void Refresh()
    {
        // A null value leaves the picker showing its previous time, while the label shows "-".
        if (TimeValue != null)
        {
            TimePicker.Time = TimeValue.Value.TimeOfDay;
        }

        // The "t" format gives the short time pattern of the current culture.
        DisabledLabel.Text = TimeValue?.ToString("t") ?? "-";
        DisabledLabel.IsVisible = IsDisabled;
        TimePicker.IsVisible = !IsDisabled;
        TitleSpan.TextColor = IsDisabled ? DisabledTextColor : TitleTextColor;
        RequiredField.Text = !IsDisabled && IsRequired ? "*" : string.Empty;
    }

    protected override void OnCellTapped(object sender, EventArgs e)
    {
        if (!IsDisabled)
        {
            // A tap anywhere on the row opens the time picker.
            TimePicker.Focus();
        }
    }

    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue) => TitleSpan.Text = (string)newValue;

    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object oldValue, object newValue) => Refresh();

    protected override void OnDisabledStateChanged(BindableObject bindable, object oldValue, object newValue) => Refresh();

    protected override void OnShouldHideBottomDividerLineStateChanged(BindableObject bindable, object oldValue, object newValue) => BottomDividerLine.IsVisible = !(bool)newValue;
}
