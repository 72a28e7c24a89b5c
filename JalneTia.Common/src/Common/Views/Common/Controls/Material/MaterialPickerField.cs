/*
 * Wraps a BorderlessPicker in a MaterialEntryLayout and binds both to this field's own properties
 * by making the field their BindingContext. ItemSource and FieldToDisplay are pushed into the
 * picker from propertyChanged callbacks. SelectedItem flows both ways through the picker's
 * binding, and the layout's HasValue is derived from SelectedItem. The picker's focus events drive
 * the layout's title and line thickness, and its index changes are re-raised as this field's
 * events.
 */
using System.Collections;
using JalneTia.Common.Views.Common.Controls.Layouts;
using JalneTia.Common.Views.Common.Controls.Material.Interfaces;

namespace JalneTia.Common.Views.Common.Controls.Material;

using BindingMode = Microsoft.Maui.Controls.BindingMode;

/// <summary>
/// A material picker: the items of ItemSource, each shown by its FieldToDisplay property (or its
/// text when none is set), with the chosen one two-way bound to SelectedItem. Choosing an item
/// raises SelectedItemChanged and then Completed.
/// </summary>
public class MaterialPickerField : MaterialEntryFieldContainer, IPickerFieldElement
{
    /// <summary>
    /// The new list is assigned directly to the picker rather than bound, so each change replaces
    /// the picker's ItemsSource.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(IList), typeof(MaterialPickerField), propertyChanged: (b, o, n) => ((MaterialPickerField)b)._picker.ItemsSource = (IList)n);
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(MaterialPickerField), defaultBindingMode: BindingMode.TwoWay);
    /// <summary>
    /// A null or empty name clears ItemDisplayBinding, and the picker shows each item's text. A
    /// name such as "Description" becomes a binding path read from each item.
    /// </summary>
    public static readonly BindableProperty FieldToDisplayProperty = BindableProperty.Create(nameof(FieldToDisplay), typeof(string), typeof(MaterialPickerField), propertyChanged: (b, o, n) => ((MaterialPickerField)b)._picker.ItemDisplayBinding = string.IsNullOrEmpty((string)n) ? null : new Microsoft.Maui.Controls.Binding((string)n));

    private readonly BorderlessPicker _picker;
    private readonly MaterialEntryLayout _entryLayout;

    public event EventHandler<EventArgs> SelectedItemChanged;
    public event EventHandler<EventArgs> Completed;

    public MaterialPickerField()
    {
        // With BindingContext set to this field, the name-based bindings below resolve against the
        // field's own properties.
        _picker = new BorderlessPicker { FontSize = 16, BindingContext = this };
        _picker.SetBinding(Picker.SelectedItemProperty, nameof(SelectedItem), BindingMode.TwoWay);
        _picker.SetBinding(Picker.TextColorProperty, nameof(TextColor));
        _picker.SetBinding(Picker.TitleProperty, nameof(PlaceholderText));
        _picker.SetBinding(Picker.TitleColorProperty, nameof(PlaceholderTextColor));
        _picker.SelectedIndexChanged += OnSelectedIndexChanged;
        // _entryLayout is assigned further down; these handlers read the field only when the
        // events run.
        _picker.Focused += (s, e) => _entryLayout.OnFocus();
        _picker.Unfocused += (s, e) => _entryLayout.OnUnfocus();

        _entryLayout = new MaterialEntryLayout { BodyContent = _picker, BindingContext = this };
        // HasValue follows SelectedItem through HasValueConverter, so the title's visibility
        // tracks the selection as well as focus.
        _entryLayout.SetBinding(MaterialEntryLayout.HasValueProperty, nameof(SelectedItem), converter: new HasValueConverter());
        _entryLayout.SetBinding(MaterialEntryLayout.TextColorProperty, nameof(TextColor));
        // The bottom line takes the same TextColor as the title, so both recolour together.
        _entryLayout.SetBinding(MaterialEntryLayout.BottomLineColorProperty, nameof(TextColor));
        _entryLayout.SetBinding(MaterialEntryLayout.PlaceholderTextProperty, nameof(PlaceholderText));
        _entryLayout.SetBinding(MaterialEntryLayout.ValidationTextProperty, nameof(ValidationText));
        Content = _entryLayout;
    }

    public IList ItemSource
    {
        get => (IList)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public string FieldToDisplay
    {
        get => (string)GetValue(FieldToDisplayProperty);
        set => SetValue(FieldToDisplayProperty, value);
    }

    /// <summary>
    /// Its EventHandler signature lets it be attached directly to another element's event to move
    /// focus to this picker.
    /// </summary>
    public void GetFocus(object sender, EventArgs eventArgs)
    {
        _picker.Focus();
    }

    private void OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // On every picker index change, SelectedItemChanged fires before Completed. Both get this
        // field as sender and EventArgs.Empty.
        SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        Completed?.Invoke(this, EventArgs.Empty);
    }
}
