using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

/// <summary>
/// True when a value is present: not null, and for text not empty or white space.
/// </summary>
public class HasValueConverter : IValueConverter, IMarkupExtension
{
    public static bool HasValue(object value) => value is string text ? !string.IsNullOrWhiteSpace(text) : value is not null;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => HasValue(value);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
