using System;
using System.Globalization;

namespace JalneTia
{
    /// <summary>
    /// Turns the first letter of each space-separated word to upper case and leaves the rest
    /// unchanged, so "mary o'neil" shows as "Mary O'neil".
    /// </summary>
    public class NameConverter : Microsoft.Maui.Controls.IValueConverter, Microsoft.Maui.Controls.Xaml.IMarkupExtension
    {
        /// <summary>
        /// This function takes a name and makes the first letter of each word upper case
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Get the initial actual value
            if (value == null)
                return value;

            // The cast throws if a value that is not a string is passed in.
            var stringValue = (string)value;
            // Splitting on a single space keeps empty parts for repeated spaces, so the original
            // spacing survives the join.
            var nameParts = stringValue.Split(' ');

            for (int i = 0; i < nameParts.Count(); i++)
            {
                nameParts[i] = UppercaseFirst(nameParts[i]);
            }

            return string.Join(" ", nameParts);
        }

        string UppercaseFirst(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            char[] a = text.ToCharArray();
            // char.ToUpper uses the current culture.
            a[0] = char.ToUpper(a[0]);

            return new string(a);
        }

        /// <summary>
        /// This function does not do converstion, it just returns the value it was given, we don't need to convert anything
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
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
