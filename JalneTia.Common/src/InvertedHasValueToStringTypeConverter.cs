namespace JalneTia;

/// <summary>
/// Shows the given text (such as an "add address" prompt) while the bound value is missing, and
/// nothing once it has a value.
/// </summary>
public class InvertedHasValueToStringTypeConverter : ITypeConverter
{
    private readonly string _text;

    public InvertedHasValueToStringTypeConverter(string text)
    {
        _text = text;
    }

    public object Convert(object value) => HasValueConverter.HasValue(value) ? string.Empty : _text;

    public object ConvertBack(object value) => throw new NotSupportedException();
}
