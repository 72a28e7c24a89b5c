using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

/// <summary>
/// True when no value is present: null, or text that is empty or white space.
/// </summary>
public class InverseHasValueConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !HasValueConverter.HasValue(value);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
