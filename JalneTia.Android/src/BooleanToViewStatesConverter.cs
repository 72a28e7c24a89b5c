/*
 * Both values can be replaced through the second constructor. ConvertBack is lossy: it reports
 * true only for TrueValue.
 */
using Android.Views;

namespace JalneTia;

// Summary:
//  To display native controls based on a boolean
public class BooleanToViewStatesConverter : ITypeConverter
{
    public ViewStates TrueValue { get; private set; }
    public ViewStates FalseValue { get; private set; }

    public BooleanToViewStatesConverter() : this(ViewStates.Visible, ViewStates.Gone)
    {
    }

    public BooleanToViewStatesConverter(ViewStates trueValue, ViewStates falseValue)
    {
        TrueValue = trueValue;
        FalseValue = falseValue;
    }

    public object ConvertBack(object value)
    {
        // With the defaults, Visible gives true, while Gone and Invisible both give false.
        return ((ViewStates)value) == TrueValue;
    }

    public object Convert(object value)
    {
        // Null converts to false, so with the defaults it gives Gone.
        return System.Convert.ToBoolean(value) ? TrueValue : FalseValue;
    }
}
