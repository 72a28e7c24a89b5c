/*
 * Turns a purchase order status code into the badge colour and label shown for it. The MAUI
 * converter method forwards to the plain one, and both ConvertBack methods throw, so it only works
 * for one-way bindings.
 */
using System;
using System.Globalization;

namespace JalneTia
{
    /// <summary>
    /// Creates the <see cref="StatusBadgeProperties" /> for the status code of a purchase order.
    /// </summary>
    public class PurchaseOrderStatusToBadgePropertiesConverter : ITypeConverter, Microsoft.Maui.Controls.IValueConverter
    {
        public object Convert(object value)
        {
            // A null or unknown status yields an empty badge.
            switch (value as int?)
            {
                case PurchaseOrderStatus.Draft:
                    return new StatusBadgeProperties(StyleHelper.ScrewDriverLight, AppStrings.Draft);
                case PurchaseOrderStatus.Unbilled:
                    return new StatusBadgeProperties(StyleHelper.Blue, AppStrings.Unbilled);
                case PurchaseOrderStatus.Billed:
                    return new StatusBadgeProperties(StyleHelper.IcePack, AppStrings.Billed);
                default:
                    return new StatusBadgeProperties();
            }
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Target type, parameter and culture are ignored, so the result depends only on the value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
