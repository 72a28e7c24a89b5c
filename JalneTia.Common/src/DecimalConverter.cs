/*
 * Formats a bound value as a decimal rounded to two places for display, and passes edited values
 * back unchanged.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia
{
    public class DecimalConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null shows as an empty string, and text that NumberHelper cannot parse shows as
            // zero. Math.Round rounds half to even, so 12.345 becomes 12.34. "F" then formats with
            // the current culture's default number of digits.
            if (value == null)
                return string.Empty;
            
            var stringValue = value.ToString();
            decimal amount;
            if(!NumberHelper.TryParseDecimal(stringValue, out amount))
                amount = default(decimal);
            
            return Math.Round(amount, 2).ToString("F");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
        
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
