using System.Collections;
using System.Globalization;

namespace JalneTia;

/// <summary>
/// True when a list holds at least one item; Inverse turns the answer round.
/// </summary>
public class ListHasValueConverter : IValueConverter
{
    public bool Inverse { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var hasValue = value is IEnumerable list && list.GetEnumerator().MoveNext();
        return hasValue != Inverse;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
