/*
 * The true and false states are set once at construction and kept in readonly fields. Convert maps
 * truthy input (null counts as false) to the true state.
 */
using Android.Views;
using System;

namespace JalneTia;

// Summary:
//  To display native controls based on a boolean
public class ViewStatesFromBooleanConverter : ITypeConverter
{
    private readonly ViewStates _trueValue;
    private readonly ViewStates _falseValue;

    public ViewStatesFromBooleanConverter() : this(ViewStates.Visible, ViewStates.Gone)
    {
    }

    public ViewStatesFromBooleanConverter(ViewStates trueValue, ViewStates falseValue)
    {
        _trueValue = trueValue;
        _falseValue = falseValue;
    }

    public object Convert(object value)
    {
        return System.Convert.ToBoolean(value) ? _trueValue : _falseValue;
    }

    public object ConvertBack(object value)
    {
        // The mapping back is lossy: only the true state gives true, so with the defaults
        // Invisible also gives false.
        return ((ViewStates)value) == _trueValue;
    }
}
