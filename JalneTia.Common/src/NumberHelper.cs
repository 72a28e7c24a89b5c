/*
 * Formats and parses numbers according to the current language and culture. Ordinal strings come
 * from one lazily created formatter per language, with English as the fallback.
 * AdjustDecimalDisplayNumber cleans typed decimal text for cultures that use a comma or point as
 * the decimal mark. It accepts either separator as the decimal mark, strips stray characters, and
 * reformats parsable results with two decimals.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Mellatra.Core.Application.Common.Helpers.Strings;

namespace JalneTia
{
	public static class NumberHelper
	{
		private static EnglishNumberStringFormatter _englishNumberStringFormatter;
		private static FrenchNumberStringFormatter _frenchNumberStringFormatter;

		/// <summary>
		/// Each formatter is created on first use and then reused. Any language other than "fr"
		/// uses the English one.
		/// </summary>
		private static INumberStringFormatter CurrentFormatter => LanguageHelper.CurrentLanguage switch
		{
			"en" => _englishNumberStringFormatter ?? (_englishNumberStringFormatter = new EnglishNumberStringFormatter()),
			"fr" => _frenchNumberStringFormatter ?? (_frenchNumberStringFormatter = new FrenchNumberStringFormatter()),
			_ => _englishNumberStringFormatter ?? (_englishNumberStringFormatter = new EnglishNumberStringFormatter())
		};

		public static string ToOrdinalString(int number)
		{
			return CurrentFormatter.ToOrdinalString(number);
		}

		public static bool TryParseDecimal(string value, out decimal result)
		{
			return TryParseDecimal(LanguageHelper.CurrentCulture, value, out result);
		}

		public static bool TryParseDecimal(CultureInfo cultureInfo, string value, out decimal result)
		{
			// NumberStyles.Any accepts signs, currency symbols, group separators and exponents in
			// the given culture's format.
			return decimal.TryParse(value, NumberStyles.Any, cultureInfo, out result);
		}

		/// <summary>
		/// Returns false if either value is null. The tolerance must lie strictly between
		/// double.Epsilon and 1, otherwise the method throws; e.g. a tolerance of 0 or 1 throws.
		/// </summary>
		public static bool DoubleCompare(double? valueA, double? valueB, double tolerance)
		{
			if (!valueA.HasValue || !valueB.HasValue)
				return false;

			if (tolerance > double.Epsilon && tolerance < 1)
				return Math.Abs(valueA.Value - valueB.Value) < tolerance;

			throw new ArgumentOutOfRangeException("tolerance");
		}

		public static string AdjustDecimalDisplayNumber(string strVal, CultureInfo cultureInfo, bool allowNegative = false)
		{
			var decimalSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator;
			var groupingSeparator = cultureInfo.NumberFormat.NumberGroupSeparator;

			// Only comma and point cultures are adjusted; any other separator returns the text
			// unchanged. In a comma culture a typed point is also taken as the decimal mark, and
			// in a point culture a typed comma is.
			if (decimalSeparator == ",")
				return FixCultureDecimal(strVal, ".", decimalSeparator, cultureInfo, allowNegative);

			if (decimalSeparator == ".")
				return FixCultureDecimal(strVal, ",", decimalSeparator, cultureInfo, allowNegative);

			return strVal;
		}

		private static string FixCultureDecimal(string strVal, string numberDecimalSeparatorToReplace, string expectedNumberDecimalSeparator, CultureInfo cultureInfo, bool allowNegative = false)
		{
			if (string.IsNullOrEmpty(strVal))
				return string.Empty;

			// Both separators split the text. The last piece becomes the fraction and all earlier
			// pieces join into the whole part; e.g. in a comma culture "1.234,5" gives whole
			// "1234" and fraction "5". A single piece has no fraction.
			var splitArray = strVal.Split(new string[] { numberDecimalSeparatorToReplace, expectedNumberDecimalSeparator }, StringSplitOptions.None);
			var wholePart = splitArray.Length > 2
				? string.Join("", splitArray.Take(splitArray.Length - 1))
				: splitArray.First();

			var fractionPart = splitArray.Length < 2 ? string.Empty : splitArray.LastOrDefault();

			if (allowNegative)
			{
				var index = wholePart.IndexOf("-", StringComparison.Ordinal);
				// A minus counts only if it is the first character or comes before the first
				// digit: "-12" and "a-5" are negative, "5-3" is not.
				var hadNegative = index > -1 && (wholePart.StartsWith("-") || index < wholePart.IndexOfAny(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' }));
				// Every non-digit, including the minus itself, is removed before a single leading
				// sign is put back.
				wholePart = Regex.Replace(wholePart, "[^0-9]+", "", RegexOptions.Compiled);

				if (hadNegative)
					wholePart = "-" + wholePart;
			}
			else
				wholePart = Regex.Replace(wholePart, "[^0-9]+", "", RegexOptions.Compiled);

			string cleanedValue;
			if(!string.IsNullOrEmpty(fractionPart))
			{
				fractionPart = Regex.Replace(fractionPart, "[^0-9]+", "", RegexOptions.Compiled);
				cleanedValue = string.Join(expectedNumberDecimalSeparator, wholePart, fractionPart);
			}
			else
			{
				cleanedValue = wholePart;
			}

			// Parsable text comes back in N2 form, e.g. 1234.5 becomes "1,234.50" in English. Text
			// that does not parse, such as a lone "-", is returned cleaned but unformatted.
			if (TryParseDecimal(cultureInfo, cleanedValue, out var result))
				return string.Format(cultureInfo, "{0:N2}", result);

			return cleanedValue;
		}
	}
}
