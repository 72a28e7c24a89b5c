/*
 * Rounds quantities to a given number of decimals (four by default) and formats them for the
 * current culture.
 */
using System;
using Resources = Mellatra.Core.Application.Common.Resources;

namespace JalneTia
{
	public static class QuantityHelper
	{
		public const int MinDecimals = 0;
		public const int MaxDecimals = 4;
		/// <summary>
		/// Shows up to four decimals and drops trailing zeros, e.g. 1234 becomes "1,234" and 2.50
		/// becomes "2.5".
		/// </summary>
		public const string FormatString = "{0:#,##0.####}";

		public static decimal Round(decimal value)
		{
			return Round(value, MaxDecimals);
		}

		public static decimal Round(decimal value, int decimals)
		{
			var mult = Convert.ToDecimal(Math.Pow(10, decimals));
			var sign = Math.Sign(value);

			// A zero value has sign 0, so nothing is added. For example, 2.00005 at 4 decimals
			// gives 20000.5 + 0.5 = 20001, which becomes 2.0001.
			return (decimal.Truncate((value * mult) + ((decimal).5 * sign)) / mult);
		}

		public static string Format(decimal value)
		{
			return string.Format(LanguageHelper.CurrentCulture, FormatString, value);
		}
	}
}
