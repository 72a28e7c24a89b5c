/*
 * Maps any value to one of two list item accessory types, using Convert.ToBoolean to pick the
 * branch. The defaults are Arrow for true and Gone for false, and null gives the false value. Only
 * one-way conversion is supported, because ConvertBack throws.
 */
using System;
namespace JalneTia
{
	public class BooleanToListItemAccessoryTypeConverter : ITypeConverter
	{
		public ListItemAccessoryType TrueValue { get; private set; }
		public ListItemAccessoryType FalseValue { get; private set; }

		public BooleanToListItemAccessoryTypeConverter()
			: this(ListItemAccessoryType.Arrow, ListItemAccessoryType.Gone)
		{
		}

		public BooleanToListItemAccessoryTypeConverter(ListItemAccessoryType trueValue, ListItemAccessoryType falseValue)
		{
			TrueValue = trueValue;
			FalseValue = falseValue;
		}

		public object Convert(object value)
		{
			return System.Convert.ToBoolean(value) ? TrueValue : FalseValue;
		}

		public object ConvertBack(object value)
		{
			throw new NotSupportedException();
		}
	}
}
