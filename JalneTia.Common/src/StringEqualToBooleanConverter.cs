using System.Globalization;

namespace JalneTia;

/// <summary>
/// Compares the bound text with Source (itself bindable): true when they are equal, or when they
/// differ if ShouldEqual is false.
/// </summary>
public class StringEqualToBooleanConverter : BindableObject, IValueConverter
{
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(StringEqualToBooleanConverter));

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public bool ShouldEqual { get; set; } = true;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return string.Equals(value as string, Source) == ShouldEqual;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
