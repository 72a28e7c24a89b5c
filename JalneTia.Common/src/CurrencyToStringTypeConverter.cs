namespace JalneTia;

/// <summary>
/// Shows an amount of money with two decimals and group separators: 1234.5 becomes "1,234.50".
/// </summary>
public class CurrencyToStringTypeConverter : DecimalToStringTypeConverter
{
    public CurrencyToStringTypeConverter()
    {
        FormatString = CurrencyHelper.FormatString;
    }
}
