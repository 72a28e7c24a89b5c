/*
 * Converts a boolean-like value to one of two view states, Visible and Gone by default.
 * ConvertBack returns true only when the state equals the true value, so any other state (such as
 * Invisible under the defaults) maps to false.
 */
using System;
using Android.Views;

namespace JalneTia
{
	public class ViewStatesFromBooleanConverter : ITypeConverter
	{
		private readonly ViewStates _trueValue;
		private readonly ViewStates _falseValue;

		public ViewStatesFromBooleanConverter()
			: this(ViewStates.Visible, ViewStates.Gone)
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
			var state = (ViewStates) value;
			return state == _trueValue;
		}
	}
}
