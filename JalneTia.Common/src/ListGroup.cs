namespace JalneTia;

/// <summary>
/// A titled group of rows for a grouped list view; the group header shows Title.
/// </summary>
public class ListGroup : FastObservableCollection<object>
{
    public ListGroup(string title)
    {
        Title = title;
    }

    public string Title { get; }
}
