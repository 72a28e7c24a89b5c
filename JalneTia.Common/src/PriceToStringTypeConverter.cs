/*
 * Sets the inherited FormatString to thousands grouping with two to four decimals.
 */
namespace JalneTia;

public class PriceToStringTypeConverter : DecimalToStringTypeConverter
{
    public PriceToStringTypeConverter()
    {
        FormatString = "{0:#,##0.00##}";
    }
}
