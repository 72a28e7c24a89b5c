using System.Globalization;

namespace JalneTia;

/// <summary>
/// Puts multi-line text on one line: each line break becomes a space.
/// </summary>
public class RemoveNewLinesConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        (value as string)?.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
