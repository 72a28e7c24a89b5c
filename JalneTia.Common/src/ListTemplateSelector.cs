/*
 * Chooses the DataTemplate for each SettingsItem by matching its ViewType string against
 * TypedDataTemplate entries written as XAML content. The constructor watches the collection and
 * rejects added entries that lack a ViewType or a Template.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using JalneTia.Models;

namespace JalneTia;

[ContentProperty(nameof(DataTemplates))]
public class ListTemplateSelector : DataTemplateSelector
{
    public IList<TypedDataTemplate> DataTemplates { get; set; } = new ObservableCollection<TypedDataTemplate>();

    public ListTemplateSelector()
    {
        // The check runs only on additions to the collection created here; it is not applied to a
        // list assigned later to DataTemplates.
        var changed = new Action<object, NotifyCollectionChangedEventArgs>((sender, e) =>
        {
            if (e.NewItems?.Cast<TypedDataTemplate>()
                .Any(tdt => tdt?.ViewType == null || tdt?.Template == null) ?? false)
            {
                throw new InvalidOperationException("All items must have all properties set.");
            }
        });
        ((INotifyCollectionChanged)DataTemplates).CollectionChanged += new NotifyCollectionChangedEventHandler(changed);
    }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var listItemInfo = item as SettingsItem;
        if (listItemInfo == null)
        {
            // Any item that is not a SettingsItem, null included, ends up here.
            throw new ArgumentNullException(nameof(item));
        }

        if (!DataTemplates.Any())
        {
            throw new InvalidOperationException("No DataTemplates found.");
        }

        // The match is ordinal and case-sensitive, and the first match wins. When no entry
        // matches, null is returned.
        return DataTemplates.FirstOrDefault(t => string.Equals(t.ViewType, listItemInfo.ViewType))?.Template;
    }
}

[ContentProperty(nameof(Template))]
public class TypedDataTemplate
{
    public string ViewType { get; set; }
    public DataTemplate Template { get; set; }
}
