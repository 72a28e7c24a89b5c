/*
 * Maps between bool and Android ViewStates for binding, with defaults of Visible for true and Gone
 * for false.
 */
using Android.Views;

namespace JalneTia
{
    public class BooleanToViewStatesConverter : ITypeConverter
    {
        public ViewStates TrueValue { get; private set; }
        public ViewStates FalseValue { get; private set; }

        public BooleanToViewStatesConverter()
            : this(ViewStates.Visible, ViewStates.Gone) { }

        public BooleanToViewStatesConverter(ViewStates trueValue, ViewStates falseValue)
        {
            this.TrueValue = trueValue;
            this.FalseValue = falseValue;
        }

        public object ConvertBack(object value)
        {
            // Only an exact match with TrueValue gives true, so with the defaults both Invisible
            // and Gone convert back to false.
            return (ViewStates)value == this.TrueValue;
        }

        public object Convert(object value)
        {
            return System.Convert.ToBoolean(value) ? this.TrueValue : FalseValue;
        }
    }
}
