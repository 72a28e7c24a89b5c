/*
 * Visible only for a boxed decimal. Null, or any other type such as a boxed int, gives Gone.
 */
using Android.Views;

namespace JalneTia;

public class NullableDecimalToVisibilityConverter: ITypeConverter
{
    public object Convert(object value)
    {
        return (value as decimal?).HasValue ? ViewStates.Visible : ViewStates.Gone;
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
