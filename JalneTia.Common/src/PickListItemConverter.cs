using System.Collections;
using System.Globalization;

namespace JalneTia;

/// <summary>
/// Maps a bound value to the ListPicker item that stands for it, and back. The picker comes as
/// the converter parameter (a Binding whose Source is the picker, or the picker itself). An
/// item stands for its Value (PickListItem), else its Id, else itself.
/// </summary>
public class PickListItemConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var picker = (parameter as Microsoft.Maui.Controls.Binding)?.Source as ListPicker ?? parameter as ListPicker;
        var items = picker?.ItemSource ?? (IEnumerable)Array.Empty<object>();
        return items.Cast<object>().FirstOrDefault(item => Equals(KeyOf(item), value));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value == null ? null : KeyOf(value);

    public object ProvideValue(IServiceProvider serviceProvider) => this;

    private static object KeyOf(object item)
    {
        var type = item.GetType();
        var property = type.GetProperty("Value") ?? type.GetProperty("Id");
        return property != null ? property.GetValue(item) : item;
    }
}
