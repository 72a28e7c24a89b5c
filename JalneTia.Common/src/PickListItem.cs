namespace JalneTia;

/// <summary>
/// One choice of a picker: the value stored and the description shown.
/// </summary>
public class PickListItem<T>
{
    public T Value { get; }
    public string Description { get; }

    public PickListItem(T value, string description)
    {
        Value = value;
        Description = description;
    }

    public override string ToString() => Description;
}

/// <summary>
/// A choice whose value is a whole number, such as a position or a day of the week.
/// </summary>
public class PickListItem : PickListItem<int>
{
    public PickListItem(int value, string description)
        : base(value, description)
    {
    }
}
