namespace JalneTia;

/// <summary>
/// Gives a multiline entry room for its text: Large when the text has content, Small when empty.
/// </summary>
public class StringHasContentToMultilineEntrySizeTypeConverter : ITypeConverter
{
    public object Convert(object value) => string.IsNullOrWhiteSpace(value?.ToString()) ? MultilineEntrySize.Small : MultilineEntrySize.Large;

    public object ConvertBack(object value) => throw new NotSupportedException();
}
