/*
 * Event data naming the property whose validation errors changed.
 */
namespace JalneTia;

public class DataErrorsChangedEventArgs : EventArgs
{
    public string PropertyName { get; set; }

    public DataErrorsChangedEventArgs(string propertyName)
    {
        PropertyName = propertyName;
    }
}
