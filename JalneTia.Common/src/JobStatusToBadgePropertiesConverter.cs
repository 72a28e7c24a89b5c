using System;
using System.Globalization;
using SkiaSharp.Views.Maui;

namespace JalneTia
{
    /// <summary>
    /// Creates instance of <see cref="StatusBadgeProperties" /> from the incoming job status: its
    /// description on its highlight colour.
    /// </summary>
    public class JobStatusToBadgePropertiesConverter : ITypeConverter, Microsoft.Maui.Controls.IValueConverter
    {
        public object Convert(object value)
        {
            return GetJobStatusBadgeProperties(value);
        }

        private static object GetJobStatusBadgeProperties(object value)
        {
            // No status yields an empty badge instead of throwing.
            if (value is not JobStatusEntity status)
            {
                return new StatusBadgeProperties();
            }

            return new StatusBadgeProperties(StyleHelper.FromColorAsIntToSKColor(status.HighlightColourAsInt).ToMauiColor(), status.Description);
        }

        public object ConvertBack(object value)
        {
            // Conversion is one-way; binding back from a badge is not supported.
            throw new NotSupportedException();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetJobStatusBadgeProperties(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
