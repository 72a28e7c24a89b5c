using System.Globalization;

namespace JalneTia;

/// <summary>
/// Shows an archived flag as the record's status: true reads "Archived", false "Active".
/// </summary>
public class BoolToActiveStatusConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? AppStrings.Archived : AppStrings.Active;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
