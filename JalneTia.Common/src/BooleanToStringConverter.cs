namespace JalneTia;

/// <summary>
/// Shows one text for true and another for false (Yes and No unless given).
/// </summary>
public class BooleanToStringConverter : ITypeConverter
{
    private readonly string _trueText;
    private readonly string _falseText;

    public BooleanToStringConverter() : this(AppStrings.Yes, AppStrings.No)
    {
    }

    public BooleanToStringConverter(string trueText, string falseText)
    {
        _trueText = trueText;
        _falseText = falseText;
    }

    public object Convert(object value) => value is true ? _trueText : _falseText;

    public object ConvertBack(object value) => throw new NotSupportedException();
}
