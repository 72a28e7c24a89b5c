/*
 * Inverse of BooleanToViewStatesConverter: a false input gives TrueValue (Visible by default), and
 * a true input gives FalseValue (Gone).
 */
using Android.Views;

namespace JalneTia;

public class InverseBooleanToViewStatesConverter : ITypeConverter
{
    public ViewStates TrueValue { get; private set; }
    public ViewStates FalseValue { get; private set; }

    public InverseBooleanToViewStatesConverter() : this(ViewStates.Visible, ViewStates.Gone)
    {
    }

    public InverseBooleanToViewStatesConverter(ViewStates trueValue, ViewStates falseValue)
    {
        TrueValue = trueValue;
        FalseValue = falseValue;
    }

    public object ConvertBack(object value)
    {
        // With the defaults, Visible converts back to false, and Gone or Invisible convert back to
        // true.
        return ((ViewStates)value) != TrueValue;
    }

    public object Convert(object value)
    {
        // Null counts as false here, so by default it gives Visible.
        return !System.Convert.ToBoolean(value) ? TrueValue : FalseValue;
    }
}
