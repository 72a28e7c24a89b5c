// Stand-in for CommunityToolkit.Maui.Markup's FuncMultiConverter: a multi-value converter made of
// lambdas over a tuple of the bound values.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup
{
    public class FuncMultiConverter<TSource1, TSource2, TDest> : IMultiValueConverter
    {
        readonly Func<ValueTuple<TSource1, TSource2>, TDest> _convert;
        readonly Func<TDest, ValueTuple<TSource1, TSource2>> _convertBack;

        public FuncMultiConverter(Func<ValueTuple<TSource1, TSource2>, TDest> convert = null, Func<TDest, ValueTuple<TSource1, TSource2>> convertBack = null)
        {
            _convert = convert;
            _convertBack = convertBack;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (_convert is null || values is null || values.Length < 2)
                return default(TDest);
            return _convert((values[0] is TSource1 first ? first : default, values[1] is TSource2 second ? second : default));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (_convertBack is null)
                return null;
            var (first, second) = _convertBack(value is TDest typed ? typed : default);
            return new object[] { first, second };
        }
    }
}
