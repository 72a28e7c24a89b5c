namespace JalneTia;

/// <summary>
/// True when the text is null, empty or white space, e.g. to disable a button that needs it.
/// </summary>
public class InvertedStringHasContentToBooleanTypeConverter : StringHasContentToBooleanTypeConverter
{
    public override object Convert(object value) => !(bool)base.Convert(value);
}
