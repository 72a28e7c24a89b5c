/*
 * Base class for list rows that stand for one entity. Each row holds its own Key and a
 * SelectedKey, and marks itself selected through a multi-binding when the two are equal.
 * Subclasses build their text rows with RenderLabel, which binds a label to one of the row's own
 * string properties and hides the label when that text is blank.
 */
namespace JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;

using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Markup;
using Binding = Microsoft.Maui.Controls.Binding;

public abstract class BaseListItemEntityView : ListItemLayout
{
    /// <summary>
    /// Identifies the entity shown by this row. It is compared against SelectedKey to decide the
    /// selected state.
    /// </summary>
    public static BindableProperty KeyProperty = BindableProperty.Create(nameof(Key), typeof(object), typeof(BaseListItemEntityView));
    public object Key
    {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }

    public static readonly BindableProperty SelectedKeyProperty = BindableProperty.Create(nameof(SelectedKey), typeof(object), typeof(BaseListItemEntityView));
    public object SelectedKey
    {
        get => GetValue(SelectedKeyProperty);
        set => SetValue(SelectedKeyProperty, value);
    }

    protected BaseListItemEntityView()
    {
        AccessoryViewType = AccessoryViewType.Disclosure;
        // If either key is null the row is not selected, so two null keys never match. Equals uses
        // Key's own override, so a boxed int 5 matches another boxed 5 but not 5L.
        SetBinding(IsSelectedProperty, new MultiBinding
        {
            Converter = new FuncMultiConverter<object, object, bool>(parameter => parameter.Item1 != null && parameter.Item2 != null ? parameter.Item1.Equals(parameter.Item2) : false),
            Bindings = new Collection<BindingBase>
            {
                new Binding(KeyProperty.PropertyName, source: this),
                new Binding(SelectedKeyProperty.PropertyName, source: this),
            }
        });
    }

    /// <summary>
    /// The text truncates at the tail after maxLines lines. The IsVisible converter hides the label
    /// for null, empty or whitespace text, so an empty field takes no space.
    /// </summary>
    protected Label RenderLabel(BindableProperty bindableProperty, int maxLines = 1, string? automationId = null) => new Label
    {
        AutomationId = automationId,
        MaxLines = maxLines,
        LineBreakMode = Microsoft.Maui.LineBreakMode.TailTruncation,
    }
    .FillHorizontal()
    .Bind(Label.TextProperty, bindableProperty.PropertyName, source: this)
    .Bind(IsVisibleProperty, bindableProperty.PropertyName, convert: (string text) => !string.IsNullOrWhiteSpace(text), source: this);
}
