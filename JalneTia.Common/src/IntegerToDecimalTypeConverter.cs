namespace JalneTia;

/// <summary>
/// Lets a whole number be edited in a decimal field; null shows as 0 and decimals are rounded back.
/// </summary>
public class IntegerToDecimalTypeConverter : ITypeConverter
{
    public object Convert(object value) => value is null ? 0M : System.Convert.ToDecimal(value);

    public object ConvertBack(object value) => value is null ? 0 : System.Convert.ToInt32(value);
}
