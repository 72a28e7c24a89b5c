namespace JalneTia;

/// <summary>
/// InverseBoolConverter for the native views' bindings: true becomes false and back.
/// </summary>
public class InvertedBooleanConverter : InverseBoolConverter, ITypeConverter
{
    public object Convert(object value) => Convert(value, typeof(bool), null, null);

    public object ConvertBack(object value) => ConvertBack(value, typeof(bool), null, null);
}
