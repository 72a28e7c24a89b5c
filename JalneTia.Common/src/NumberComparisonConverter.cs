/*
 * Turns a bound value into a bool by comparing it, as a decimal, with NumberToCompare under the
 * chosen Comparison. Because ProvideValue returns the instance itself, XAML can use it inline and
 * set both properties there. The conversion only runs one way.
 */
using System.Globalization;
using Microsoft.Maui.Controls.Xaml;
using JalneTia.Common.Framework.Binding.Forms.Enumerations;

namespace JalneTia;

/// <summary>
/// Compares the bound number with NumberToCompare; a value that is no number gives false.
/// </summary>
public class NumberComparisonConverter : IValueConverter, IMarkupExtension
{
    public NumberComparisons Comparison { get; set; }
    public decimal NumberToCompare { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value goes through invariant text and is parsed with NumberStyles.Any, so ints,
        // doubles and numeric strings all compare; for example, 2.5 under GreaterThan with
        // NumberToCompare 2 gives true.
        if (value is null || !decimal.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
        {
            return false;
        }

        // Any other Comparison value is treated as equality.
        return Comparison switch
        {
            NumberComparisons.GreaterThan => number > NumberToCompare,
            NumberComparisons.GreaterOrEqualThan => number >= NumberToCompare,
            NumberComparisons.LessThan => number < NumberToCompare,
            NumberComparisons.LessOrEqualThan => number <= NumberToCompare,
            _ => number == NumberToCompare
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
