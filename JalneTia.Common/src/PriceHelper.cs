/*
 * Rounds prices to a given number of decimals (four by default) and formats them for the current
 * culture.
 */
using System;
using Resources = Mellatra.Core.Application.Common.Resources;

namespace JalneTia
{
	public static class PriceHelper
	{
		public const int MinDecimals = 2;
		public const int MaxDecimals = 4;
		/// <summary>
		/// Shows at least two and at most four decimals with group separators, e.g. 1234.5 becomes
		/// "1,234.50" in English.
		/// </summary>
		public const string FormatString = "{0:#,##0.00##}";

		public static decimal Round(decimal value)
		{
			return Round(value, MaxDecimals);
		}

		public static decimal Round(decimal value, int decimals)
		{
			var mult = Convert.ToDecimal(Math.Pow(10, decimals));
			var sign = Math.Sign(value);

			// Rounds half away from zero by scaling, adding ±0.5 and truncating. For example,
			// 1.23455 at 4 decimals gives 12345.5 + 0.5 = 12346, which becomes 1.2346, and
			// -1.23455 becomes -1.2346.
			return (decimal.Truncate((value * mult) + ((decimal).5 * sign)) / mult);
		}

		public static string Format(decimal value)
		{
			return string.Format(LanguageHelper.CurrentCulture, FormatString, value);
		}
	}
}
