/*
 * Clears a material auto-complete field's validation message as soon as its text changes, by
 * subscribing to the field's EntryTextChanged event while the behavior is attached and
 * unsubscribing when it detaches.
 */
using Microsoft.Maui.Controls;
using AutoCompleteTextField = JalneTia.Common.Views.Common.Controls.Material.MaterialAutoCompleteTextField;

namespace JalneTia;

public class AutoCompleteTextFieldBehavior : Behavior<AutoCompleteTextField>
{
    #region Behavior overrides

    protected override void OnAttachedTo(AutoCompleteTextField entry)
    {
        entry.EntryTextChanged += OnEntryTextChanged;
        base.OnAttachedTo(entry);
    }

    protected override void OnDetachingFrom(AutoCompleteTextField entry)
    {
        entry.EntryTextChanged -= OnEntryTextChanged;
        base.OnDetachingFrom(entry);
    }

    #endregion Behavior overrides

    #region Event handlers

    private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
    {
        // The cast holds because this handler is subscribed only to the field it is attached to,
        // in OnAttachedTo.
        var autoCompleteTextField = (AutoCompleteTextField)sender;
        BindingContext = autoCompleteTextField.BindingContext;
        ClearValidationText(autoCompleteTextField);
    }

    #endregion Event handlers

    #region Methods

    private void ClearValidationText(AutoCompleteTextField autoCompleteTextField)
    {
        // Any text change, including one that leaves the field empty, wipes the message.
        autoCompleteTextField.ValidationText = string.Empty;
    }

    #endregion Methods
}
