namespace JalneTia;

/// <summary>
/// True when the bound number equals the one given, e.g. to show the field of one schedule type.
/// </summary>
public class IntegerToBooleanTypeConverter : ITypeConverter
{
    private readonly int _trueValue;

    public IntegerToBooleanTypeConverter(int trueValue)
    {
        _trueValue = trueValue;
    }

    public object Convert(object value) => value is not null && System.Convert.ToInt32(value) == _trueValue;

    public object ConvertBack(object value) => throw new NotSupportedException();
}
