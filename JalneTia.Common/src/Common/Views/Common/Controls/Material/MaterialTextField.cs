/*
 * Hosts a BorderlessEntry in a MaterialEntryLayout, with both using this field as BindingContext
 * and binding by property name. Text is two-way, and the input options pass one-way to the entry:
 * keyboard, return key, clear button, spell check and text prediction. The layout's HasValue is
 * derived from Text. The entry's text and completion events are re-raised with this field as
 * sender. Its focus events update the layout and clear or restore the entry's own placeholder.
 */
using JalneTia.Common.Views.Common.Controls.Layouts;
using JalneTia.Common.Views.Common.Controls.Material.Interfaces;

namespace JalneTia.Common.Views.Common.Controls.Material;

using BindingMode = Microsoft.Maui.Controls.BindingMode;

/// <summary>
/// A one-line material text input: a borderless entry in a MaterialEntryLayout, its text two-way
/// bound to Text. The placeholder shows in the entry until it is focused, then as the title.
/// </summary>
public class MaterialTextField : MaterialEntryFieldContainer, ITextFieldElement
{
    /// <summary>
    /// TwoWay by default, so a binding on Text receives what the user types through the entry's
    /// two-way binding.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MaterialTextField), defaultBindingMode: BindingMode.TwoWay);
    /// <summary>
    /// The defaults are Keyboard.Default, ReturnType.Done, no clear button, and spell check and
    /// prediction on; the entry picks each up through its binding.
    /// </summary>
    public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(MaterialTextField), Keyboard.Default);
    public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(MaterialTextField), ReturnType.Done);
    public static readonly BindableProperty ClearButtonVisibilityProperty = BindableProperty.Create(nameof(ClearButtonVisibility), typeof(ClearButtonVisibility), typeof(MaterialTextField), ClearButtonVisibility.Never);
    public static readonly BindableProperty IsSpellCheckEnabledProperty = BindableProperty.Create(nameof(IsSpellCheckEnabled), typeof(bool), typeof(MaterialTextField), true);
    public static readonly BindableProperty IsTextPredictionEnabledProperty = BindableProperty.Create(nameof(IsTextPredictionEnabled), typeof(bool), typeof(MaterialTextField), true);

    private readonly BorderlessEntry _entryField;
    private readonly MaterialEntryLayout _entryLayout;

    public event EventHandler<TextChangedEventArgs> EntryTextChanged;
    public event EventHandler<EventArgs> Completed;

    public MaterialTextField()
    {
        _entryField = new BorderlessEntry { FontSize = 16, BindingContext = this };
        _entryField.SetBinding(Entry.TextProperty, nameof(Text), BindingMode.TwoWay);
        _entryField.SetBinding(Entry.TextColorProperty, nameof(TextColor));
        _entryField.SetBinding(Entry.PlaceholderProperty, nameof(PlaceholderText));
        _entryField.SetBinding(Entry.PlaceholderColorProperty, nameof(PlaceholderTextColor));
        _entryField.SetBinding(InputView.KeyboardProperty, nameof(Keyboard));
        _entryField.SetBinding(Entry.ReturnTypeProperty, nameof(ReturnType));
        _entryField.SetBinding(Entry.ClearButtonVisibilityProperty, nameof(ClearButtonVisibility));
        _entryField.SetBinding(InputView.IsSpellCheckEnabledProperty, nameof(IsSpellCheckEnabled));
        _entryField.SetBinding(InputView.IsTextPredictionEnabledProperty, nameof(IsTextPredictionEnabled));
        // The entry's TextChangedEventArgs pass through unchanged; only the sender becomes this
        // field.
        _entryField.TextChanged += (s, e) => EntryTextChanged?.Invoke(this, e);
        // Completed is raised with null event args, not EventArgs.Empty.
        _entryField.Completed += (s, e) => Completed?.Invoke(this, null);
        // The title appears once the field is focused, so the entry's placeholder is cleared to
        // avoid showing the same text twice.
        _entryField.Focused += (s, e) => { _entryLayout.OnFocus(); _entryField.Placeholder = null; };
        // The current PlaceholderText is written back as the unfocused entry's hint.
        _entryField.Unfocused += (s, e) => { _entryLayout.OnUnfocus(); _entryField.Placeholder = PlaceholderText; };

        _entryLayout = new MaterialEntryLayout { BodyContent = _entryField, BindingContext = this };
        // HasValue follows Text through HasValueConverter; together with focus it decides whether
        // the title shows.
        _entryLayout.SetBinding(MaterialEntryLayout.HasValueProperty, nameof(Text), converter: new HasValueConverter());
        _entryLayout.SetBinding(MaterialEntryLayout.TextColorProperty, nameof(TextColor));
        // The bottom line colour comes from TextColor, as the title's does.
        _entryLayout.SetBinding(MaterialEntryLayout.BottomLineColorProperty, nameof(TextColor));
        _entryLayout.SetBinding(MaterialEntryLayout.PlaceholderTextProperty, nameof(PlaceholderText));
        _entryLayout.SetBinding(MaterialEntryLayout.ValidationTextProperty, nameof(ValidationText));
        Content = _entryLayout;
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Keyboard Keyboard
    {
        get => (Keyboard)GetValue(KeyboardProperty);
        set => SetValue(KeyboardProperty, value);
    }

    public ReturnType ReturnType
    {
        get => (ReturnType)GetValue(ReturnTypeProperty);
        set => SetValue(ReturnTypeProperty, value);
    }

    public ClearButtonVisibility ClearButtonVisibility
    {
        get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty);
        set => SetValue(ClearButtonVisibilityProperty, value);
    }

    public bool IsSpellCheckEnabled
    {
        get => (bool)GetValue(IsSpellCheckEnabledProperty);
        set => SetValue(IsSpellCheckEnabledProperty, value);
    }

    public bool IsTextPredictionEnabled
    {
        get => (bool)GetValue(IsTextPredictionEnabledProperty);
        set => SetValue(IsTextPredictionEnabledProperty, value);
    }

    /// <summary>
    /// The EventHandler signature allows chaining, such as attaching it to another field's
    /// Completed event to move focus here.
    /// </summary>
    public void GetFocus(object sender, EventArgs eventArgs)
    {
        _entryField.Focus();
    }

    public void ClearFocus()
    {
        // If the entry had focus, its Unfocused handler runs, which thins the line, updates the
        // title and restores the placeholder.
        _entryField.Unfocus();
    }
}
