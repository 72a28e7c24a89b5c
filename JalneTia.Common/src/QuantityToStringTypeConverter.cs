/*
 * Sets the inherited FormatString to thousands grouping with up to four decimals.
 */
namespace JalneTia;

public class QuantityToStringTypeConverter : DecimalToStringTypeConverter
{
    public QuantityToStringTypeConverter()
    {
        FormatString = "{0:#,##0.####}";
    }
}
