using System.Globalization;

namespace JalneTia;

/// <summary>
/// A billing rate's price range over its pricing levels: "lowest - highest" in currency, or the
/// one price when they are equal; no levels show nothing.
/// </summary>
public class WorkTypeRateRangeToStringConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var rates = (value as IEnumerable<WorkTypeRateEntity>)?.Select(rate => rate.UnitRate).ToList();
        if (rates == null || rates.Count == 0)
            return string.Empty;

        var lowest = rates.Min();
        var highest = rates.Max();
        return lowest == highest ? CurrencyHelper.Format(lowest) : $"{CurrencyHelper.Format(lowest)} - {CurrencyHelper.Format(highest)}";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
