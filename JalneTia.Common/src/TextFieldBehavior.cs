/*
 * Clears a material text field's validation message whenever its text changes. It subscribes to
 * EntryTextChanged on attach and unsubscribes on detach, so a removed behavior no longer touches
 * the field.
 */
using Microsoft.Maui.Controls;
using TextField = JalneTia.Common.Views.Common.Controls.Material.MaterialTextField;

namespace JalneTia;

public class TextFieldBehavior : Behavior<TextField>
{
    #region Behavior overrides

    protected override void OnAttachedTo(TextField entry)
    {
        entry.EntryTextChanged += OnEntryTextChanged;
        base.OnAttachedTo(entry);
    }

    protected override void OnDetachingFrom(TextField entry)
    {
        entry.EntryTextChanged -= OnEntryTextChanged;
        base.OnDetachingFrom(entry);
    }

    #endregion Behavior overrides

    #region Event handlers

    private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
    {
        var textField = (TextField)sender;
        // Behaviors do not inherit their element's binding context, so it is copied on every text
        // change.
        BindingContext = textField.BindingContext;
        ClearValidationText(textField);
    }

    #endregion Event handlers

    #region Methods

    private void ClearValidationText(TextField textField)
    {
        textField.ValidationText = string.Empty;
    }

    #endregion Methods
}
