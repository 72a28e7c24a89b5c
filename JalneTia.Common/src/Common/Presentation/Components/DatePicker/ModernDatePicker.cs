using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Handlers;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;
namespace JalneTia.Common.Presentation.Components.DatePicker;
using BindingMode = Microsoft.Maui.Controls.BindingMode;
/// <summary>
/// Represents a modern date picker control with customized appearance and behavior.
/// Inherits from ContentView and implements IDisposable for resource cleanup.
/// </summary>
public class ModernDatePicker : ContentView, IDisposable, IValidateView
{
    /// <summary>
    /// Set by CreateDatePicker during Render in the constructor, so it is non-null after
    /// construction.
    /// </summary>
    public BorderlessDatePicker BorderlessDatePicker;
    public ErrorBox ErrorBox;

    /// <summary>
    /// Default is taken from AppContext.Current.GetNow() once when this property is created, not
    /// per control instance.
    /// </summary>
    public static readonly BindableProperty DateSelectedProperty = BindableProperty.Create(
        nameof(DateSelected),
        typeof(DateTime),
        typeof(ModernDatePicker),
        AppContext.Current.GetNow(),
        BindingMode.TwoWay,
        null,
        OnDateSelectedChanged);

    public DateTime DateSelected
    {
        get => (DateTime)GetValue(DateSelectedProperty);
        set => SetValue(DateSelectedProperty, value);
    }


    public static readonly BindableProperty IsRequiredProperty = BindableProperty.Create(
        nameof(IsRequired),
        typeof(bool),
        typeof(ModernDatePicker),
        false,
        BindingMode.OneWay,
        null,
        OnIsRequiredChanged);

    private static void OnIsRequiredChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The date label's text is bound to Date, so it is refreshed here to follow IsRequired.
        if (bindable is ModernDatePicker picker)
            picker.OnPropertyChanged(nameof(Date));
    }

    public bool IsRequired
    {
        get => (bool)GetValue(IsRequiredProperty);
        set => SetValue(IsRequiredProperty, value);
    }

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
    nameof(Title),
    typeof(string),
    typeof(ModernDatePicker),
    AppStrings.Date);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public static readonly BindableProperty DateProperty = BindableProperty.Create(
    nameof(Date),
    typeof(DateTime?),
    typeof(ModernDatePicker));

    public DateTime? Date
    {
        get => (DateTime?)GetValue(DateProperty);
        set => SetValue(DateProperty, value);
    }

    public static readonly BindableProperty DateFormatProperty = BindableProperty.Create(
    nameof(DateFormat),
    typeof(DateTimeFormat),
    typeof(ModernDatePicker),
    DateTimeFormat.Date);
    public DateTimeFormat DateFormat
    {
        get => (DateTimeFormat)GetValue(DateFormatProperty);
        set => SetValue(DateFormatProperty, value);
    }
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
    nameof(Command),
    typeof(ICommand),
    typeof(ModernDatePicker));

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    private static readonly BindableProperty ValidationTextProperty = BindableProperty.Create(
        nameof(ValidationText),
        typeof(string),
        typeof(ModernDatePicker),
        null,
        BindingMode.OneWay,
        null,
        OnValidationTextChanged);

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }
    /// <summary>
    /// A new Command is built on each read; the button and tap gesture read it once when bound.
    /// </summary>
    public ICommand InternalButtonCommand => new Command(OnButtonTapped);
    public ICommand InternalImageCommand => new Command(OnImageTapped);

    public ModernDatePicker()
    {
        Content = Render();
    }

    private View Render() =>
        new Grid
        {
            RowDefinitions = Rows.Define(44, Auto, 1),
            Children =
            {
                RenderBody().Row(0),
                RenderError().Row(1),
                RenderBorder().Row(2),
            }
        };

    /// <summary>
    /// The transparent button spans the title and date columns, so a tap anywhere there opens the
    /// picker; the clear icon in column 2 stays outside it.
    /// </summary>
    private View RenderBody() =>
        new Grid
        {
            ColumnDefinitions = Columns.Define(Auto, Star, Auto),
            ColumnSpacing = 0,
            Children =
            {
                CreateTitleLabel().Column(0).Fill(),
                CreateDatePicker().Column(1).CenterVertical().End(),
                CreateDateLabel().Column(1).CenterVertical().End(),
                CreateButton().Column(0).ColumnSpan(2).Fill(),
                CreateRemoveImage().Column(2).CenterVertical().End(),
            }
        }.Fill().Paddings(12, 5, 12, 5);

    private Label CreateTitleLabel() =>
        new Label()
        {
            FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span().Bind(Span.TextProperty, nameof(Title), source: this)
                                .Bind(Span.TextColorProperty, nameof(IsEnabled),
                                    convert: (bool isEnabled) => isEnabled ? StyleHelper.TextColor : StyleHelper.DisabledTextColor, source: this),
                    new Span {TextColor = StyleHelper.Laser}
                                .Bind(Span.TextProperty, nameof(IsRequired), convert: (bool required) => required ? " *" : "", source: this),

                }
            }
        }.TextCenterVertical().FontSize(17).TextColor(StyleHelper.TextColor);

    private BorderlessDatePicker CreateDatePicker()
    {
        // Transparent text hides the native picker's own date, which cannot show an empty value,
        // and leaves the label beneath to render Date.
        BorderlessDatePicker = new BorderlessDatePicker().TextColor(Colors.Transparent).FontSize(17);
        BorderlessDatePicker.DateSelected += OnDateSelected;
        return BorderlessDatePicker;
    }
    private Label CreateDateLabel() =>
       new Label().FontSize(17)
      .Bind(
            Label.TextColorProperty,
            nameof(Date),
            source: this,
            convert: (DateTime? date) =>
                date.HasValue && IsEnabled ? StyleHelper.TextColor : StyleHelper.DisabledTextColor
        )
        .Bind(
            Label.TextProperty,
            nameof(Date),
            source: this,
            convert: (DateTime? date) => GetDateString(date)
        );

    private Button CreateButton() =>
        new Button().BackgroundColor(Colors.Transparent)
                    .BindCommand(nameof(InternalButtonCommand), source: this);

    private Image CreateRemoveImage() =>
        new Image()
            .Size(16)
            .Source(new FontImageSource
            {
                Glyph = "\uF057",
                FontFamily = "FontAwesomeSolid",
                Color = StyleHelper.Slate,
            })
            .Margins(left: 10)
            .Bind(Image.IsVisibleProperty, nameof(Date), source: this, convert: (DateTime? date) => date.HasValue)
            .BindTapGesture(nameof(InternalImageCommand), commandSource: this);

    private View RenderError()
    {
        ErrorBox = new ErrorBox().FillHorizontal();
        return ErrorBox;
    }

    private View RenderBorder() =>
        new BoxView().Fill().BackgroundColor(StyleHelper.Aluminium);

    /// <summary>
    /// Any pick from the native picker is copied into Date, which drives the label and the clear
    /// icon.
    /// </summary>
    private void OnDateSelected(object sender, DateChangedEventArgs args) =>
        Date = args?.NewDate;

    private static void OnDateSelectedChanged(BindableObject bindable,
                                            object oldValue,
                                            object newValue)
    {
        // Keeps the native picker on DateSelected so opening it starts there; Date itself is left
        // unchanged.
        if (bindable is ModernDatePicker picker && newValue is DateTime dateTime)
        {
            picker.BorderlessDatePicker.Date = dateTime;
        }
    }
    private void OnButtonTapped()
    {
        if (!IsEnabled)
            return;

        // An empty field takes DateSelected before opening, so the native dialog never starts from
        // an undefined date; this commits that value even if the dialog is then dismissed.
        Date ??= DateSelected;
        BorderlessDatePicker.Date = Date.Value;
        BorderlessDatePicker?.Focus();

        // Focus alone may not open the dialog on every platform; the native view is clicked as
        // well when the handler exposes one.
#if ANDROID
        if (BorderlessDatePicker?.Handler is IDatePickerHandler platformHandler)
        {
            platformHandler.PlatformView?.PerformClick();
        }
#endif
    }

    private void OnImageTapped()
    {
        // Clearing sets Date to null only, leaving DateSelected and the native picker's date as
        // they were.
        if (!Date.HasValue)
            return;
        Date = null;
    }


    private static void OnValidationTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A null text is passed on as well, so setting ValidationText back to null clears the
        // message in ErrorBox.
        if (bindable is not ModernDatePicker picker)
            return;

        picker.ErrorBox.ValidationText = newValue as string;
    }
    private string GetDateString(DateTime? date)
    {
        // With no date the label shows the Required or Optional string according to IsRequired,
        // matching the " *" marker on the title.
        return date.HasValue ? DateTimeHelper.Format(date.GetValueOrDefault(), DateFormat) : IsRequired ? AppStrings.Required : AppStrings.Optional;
    }
    /// <summary>
    /// Only the native picker's event is detached; bindings and the created commands are left to
    /// the framework.
    /// </summary>
    public void Dispose()
    {
        BorderlessDatePicker.DateSelected -= OnDateSelected;
    }


}
