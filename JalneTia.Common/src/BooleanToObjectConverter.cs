namespace JalneTia;

/// <summary>
/// Gives one object for true and another for false, such as an icon shown only while editable.
/// </summary>
public class BooleanToObjectConverter : ITypeConverter
{
    private readonly object _trueValue;
    private readonly object _falseValue;

    public BooleanToObjectConverter(object trueValue, object falseValue)
    {
        _trueValue = trueValue;
        _falseValue = falseValue;
    }

    public object Convert(object value) => value is true ? _trueValue : _falseValue;

    public object ConvertBack(object value) => throw new NotSupportedException();
}
