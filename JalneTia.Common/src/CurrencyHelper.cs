/*
 * Rounds money to two decimals with halves moving away from zero. It also formats amounts with
 * thousands separators in LanguageHelper's current culture.
 */
using System;

namespace JalneTia
{
    public static class CurrencyHelper
    {
        public const int Decimals = 2;
        public const string FormatString = "{0:#,##0.00}";
        public static decimal Round(decimal value)
        {
            return Round(value, Decimals);
        }

        public static decimal Round(decimal value, int decimals)
        {
            // Info: http://stackoverflow.com/questions/8538897/c-sharp-round-up
            decimal precisionFactor = Convert.ToDecimal(Math.Pow(10, decimals));
            int sign = Math.Sign(value);
            // With two decimals, -2.345 becomes -234.5 - 0.5 = -235.0, truncated to -235, divided
            // by 100 to give -2.35; 2.344 becomes 234.9, truncated to 234, giving 2.34.
            return Decimal.Truncate(value * precisionFactor + 0.5M * sign) / precisionFactor;
        }

        public static string Format(decimal value)
        {
            return String.Format(LanguageHelper.CurrentCulture, FormatString, value);
        }
    }
}
