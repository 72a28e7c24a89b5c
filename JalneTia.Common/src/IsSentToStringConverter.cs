/*
 * Maps a value to one of two app strings, through a direct call or through a binding; converting
 * back is not supported in either form.
 */
using System.Globalization;

namespace JalneTia;

/// <summary>
/// Shows whether a purchase order was sent to its supplier.
/// </summary>
public class IsSentToStringConverter : ITypeConverter, IValueConverter
{
    /// <summary>
    /// Only a boxed true gives the sent text; false, null or any non-bool value gives the not-sent
    /// text.
    /// </summary>
    public object Convert(object value) => value is true ? AppStrings.SentToSupplier : AppStrings.NotSentToSupplier;

    public object ConvertBack(object value) => throw new NotSupportedException();

    /// <summary>
    /// The target type, parameter and culture are ignored, so bindings get the same result as a
    /// direct call.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
