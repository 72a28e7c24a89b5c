namespace JalneTia;

/// <summary>
/// True when the text is not null, empty or white space.
/// </summary>
public class StringHasContentToBooleanTypeConverter : ITypeConverter
{
    public virtual object Convert(object value) => !string.IsNullOrWhiteSpace(value?.ToString());

    public object ConvertBack(object value) => throw new NotSupportedException();
}
