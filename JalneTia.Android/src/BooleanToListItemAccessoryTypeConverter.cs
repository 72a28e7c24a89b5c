/*
 * One-way converter from a boolean-like value to a list item accessory: Arrow when true and Gone
 * when false by default. ConvertBack is not supported.
 */
namespace JalneTia;

public class BooleanToListItemAccessoryTypeConverter: ITypeConverter
{
    public ListItemAccessoryType TrueValue { get; private set; }
    public ListItemAccessoryType FalseValue { get; private set; }

    public BooleanToListItemAccessoryTypeConverter() : this(ListItemAccessoryType.Arrow,
        ListItemAccessoryType.Gone)
    {
    }

    public BooleanToListItemAccessoryTypeConverter(ListItemAccessoryType trueValue, ListItemAccessoryType falseValue)
    {
        TrueValue = trueValue;
        FalseValue = falseValue;
    }

    public object Convert(object value)
    {
        // Convert.ToBoolean turns null into false, numbers into true when non-zero, and parses
        // "True"/"False" strings. Other types throw.
        return System.Convert.ToBoolean(value) ? TrueValue! : FalseValue!;
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
