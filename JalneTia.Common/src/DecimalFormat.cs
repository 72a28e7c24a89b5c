using System.Globalization;

namespace JalneTia;

/// <summary>
/// How a number field shows its value: how many decimals it keeps and whether the value is a
/// fraction shown as a percentage (0.15 as "15%").
/// </summary>
public class DecimalFormat
{
    public static readonly DecimalFormat Currency = new DecimalFormat(CurrencyHelper.Decimals);
    public static readonly DecimalFormat Price = new DecimalFormat(PriceHelper.MinDecimals, PriceHelper.MaxDecimals);
    public static readonly DecimalFormat Quantity = new DecimalFormat(QuantityHelper.MinDecimals, QuantityHelper.MaxDecimals);
    public static readonly DecimalFormat Percentage = new DecimalFormat(0, 2, true);

    public DecimalFormat(int decimals) : this(decimals, decimals)
    {
    }

    public DecimalFormat(int minDecimals, int maxDecimals, bool isPercentage = false)
    {
        MinDecimals = minDecimals;
        MaxDecimals = maxDecimals;
        IsPercentage = isPercentage;
    }

    public int MinDecimals { get; }

    public int MaxDecimals { get; }

    public bool IsPercentage { get; }

    /// <summary>
    /// With group separators in the app's culture: Price shows 1234.5 as "1,234.50".
    /// </summary>
    public string FormatValue(decimal value)
    {
        var format = "#,##0" + (MaxDecimals > 0 ? "." + new string('0', MinDecimals) + new string('#', MaxDecimals - MinDecimals) : "");
        CultureInfo culture = LanguageHelper.CurrentCulture;

        return IsPercentage ? (value * 100).ToString(format, culture) + "%" : value.ToString(format, culture);
    }
}
