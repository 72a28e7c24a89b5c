/*
 * Pairs an object that raises PropertyChanged with the single property name on it that a binding
 * listens for.
 */
using System.ComponentModel;

namespace JalneTia;

public class PropertyChangedNotifier
{
    public INotifyPropertyChanged Notifier { get; private set; }
    public string PropertyName { get; private set; }

    public PropertyChangedNotifier(INotifyPropertyChanged notifier, string propertyName)
    {
        Notifier = notifier;
        PropertyName = propertyName;
    }
}
