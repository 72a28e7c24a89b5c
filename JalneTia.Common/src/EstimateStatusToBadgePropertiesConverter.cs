/*
 * Maps an estimate's integer status to a StatusBadgeProperties with a colour and a localized
 * label, both through the app's ITypeConverter and as a MAUI binding converter. Both Convert
 * overloads share one static mapper. Converting back is not supported in either interface and
 * always throws.
 */
using System;
using System.Globalization;

namespace JalneTia
{
    /// <summary>
    /// Creates instance of <see cref="StatusBadgeProperties" /> according to the status of the incoming estimate.
    /// </summary>
    public class EstimateStatusToBadgePropertiesConverter : ITypeConverter, Microsoft.Maui.Controls.IValueConverter
    {
        public object Convert(object value)
        {
            return GetEstimateStatusBadgeProperties(value);
        }

        /// <summary>
        /// A null value and any status code other than the five listed ones both produce default
        /// badge properties, so an unknown status shows the same badge as no status.
        /// </summary>
        private static object GetEstimateStatusBadgeProperties(object value)
        {
            if (value == null)
            {
                return new StatusBadgeProperties();
            }

            // The cast throws when the value is not an int status code.
            switch ((int)value)
            {
                case EstimateStatus.Accepted:
                    return new StatusBadgeProperties(StyleHelper.IcePack, AppStrings.Accepted);

                case EstimateStatus.Approved:
                    return new StatusBadgeProperties(StyleHelper.Blue, AppStrings.Approved);

                case EstimateStatus.Cancelled:
                    return new StatusBadgeProperties(StyleHelper.Soap, AppStrings.Cancelled);

                case EstimateStatus.Declined:
                    return new StatusBadgeProperties(StyleHelper.Laser, AppStrings.Declined);

                case EstimateStatus.Draft:
                    return new StatusBadgeProperties(StyleHelper.ScrewDriverLight, AppStrings.Draft);

                default:
                    return new StatusBadgeProperties();
            }
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This overload ignores the target type, the parameter and the culture; the label text
        /// comes from AppStrings instead.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetEstimateStatusBadgeProperties(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
