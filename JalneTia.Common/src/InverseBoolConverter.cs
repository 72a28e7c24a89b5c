using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

/// <summary>
/// Turns true into false and back; a value that is no bool counts as false.
/// </summary>
public class InverseBoolConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
