/*
 * Listens for text edits on a phone number field and empties its ValidationText. Subscribing
 * happens on attach and unsubscribing on detach, and in between each text change first hands the
 * field's binding context to the behaviour, then clears the message.
 */
using Microsoft.Maui.Controls;
using PhoneNumberField = JalneTia.Common.Views.Common.Controls.Material.MaterialPhoneNumberField;

namespace JalneTia;

/// <summary>
/// Clears the phone field's validation message on every text change.
/// </summary>
public class PhoneNumberFieldBehavior : Behavior<PhoneNumberField>
{
    #region Behavior overrides

    protected override void OnAttachedTo(PhoneNumberField entry)
    {
        entry.EntryTextChanged += OnEntryTextChanged;
        base.OnAttachedTo(entry);
    }

    protected override void OnDetachingFrom(PhoneNumberField entry)
    {
        // Removing the handler here stops the field from calling into a behaviour that is no
        // longer attached.
        entry.EntryTextChanged -= OnEntryTextChanged;
        base.OnDetachingFrom(entry);
    }

    #endregion Behavior overrides

    #region Event handlers

    private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
    {
        var phoneNumberField = (PhoneNumberField)sender;
        // Copies the context before clearing so bindings set on the behaviour resolve against the
        // field's current item.
        BindingContext = phoneNumberField.BindingContext;
        ClearValidationText(phoneNumberField);
    }

    #endregion Event handlers

    #region Methods

    private void ClearValidationText(PhoneNumberField phoneNumberField)
    {
        phoneNumberField.ValidationText = string.Empty;
    }

    #endregion Methods
}
