using System.Globalization;

namespace JalneTia;

/// <summary>
/// Enables a company size button unless its choice is the current mode (the chosen button shows
/// in its disabled, filled look): the parameter "OnePerson" stands for SoleTrader,
/// "TwoPlusPeople" for Standard.
/// </summary>
public class CompanySizeModeToBoolConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var choice = parameter as string == "OnePerson" ? CompanySizeModeEnum.SoleTrader : CompanySizeModeEnum.Standard;
        return !(value is CompanySizeModeEnum mode && mode == choice);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
