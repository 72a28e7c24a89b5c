using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    /// <summary>
    /// The conversion returns a string representation of the Enquiry State based on the provided State Id.
    /// Each converted State Id will have a corresponding badge type (success, critical, warning) based on the Blue/Orange/Red tab bar press states.
    /// </summary>
    public class EnquiryStatusToStringConverter : IValueConverter, ITypeConverter
    {
        public object Convert(object value)
        {
            return GetStatusBadgeProperties(value);
        }

        private static object GetStatusBadgeProperties(object value)
        {
            if (value == null)
            {
                return null;
            }

            // The value must be a Guid, otherwise the cast throws.
            var stateId = (Guid)value;
            if (stateId == DefaultEnquiryStateIds.ToDo)
            {
                return null;
            }

            DefaultEnquiryStateIds.EnquiryStates.TryGetValue(stateId, out var statusBadgeProperties);
            return statusBadgeProperties;
        }


        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetStatusBadgeProperties(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
