/*
 * Empties a picker field's ValidationText once the user picks a different item. The handler is
 * hooked to SelectedItemChanged on attach and unhooked on detach. Each selection change copies the
 * picker's binding context onto the behaviour and then sets the message to an empty string.
 */
using System;
using Microsoft.Maui.Controls;
using PickerField = JalneTia.Common.Views.Common.Controls.Material.MaterialPickerField;

namespace JalneTia;

/// <summary>
/// Clears the picker's validation message when a new item is selected instead of on text change.
/// </summary>
public class PickerFieldBehavior : Behavior<PickerField>
{
    #region Behavior overrides

    protected override void OnAttachedTo(PickerField pickerField)
    {
        pickerField.SelectedItemChanged += OnSelectedItemChanged;
        base.OnAttachedTo(pickerField);
    }

    protected override void OnDetachingFrom(PickerField pickerField)
    {
        pickerField.SelectedItemChanged -= OnSelectedItemChanged;
        base.OnDetachingFrom(pickerField);
    }

    #endregion Behavior overrides

    #region Event handlers

    private void OnSelectedItemChanged(object sender, EventArgs args)
    {
        // The cast expects the sender to be the picker subscribed in OnAttachedTo; any other
        // sender type throws InvalidCastException.
        var pickerField = (PickerField)sender;
        BindingContext = pickerField.BindingContext;
        ClearValidationText(pickerField);
    }

    #endregion Event handlers

    #region Methods

    private void ClearValidationText(PickerField pickerField)
    {
        pickerField.ValidationText = string.Empty;
    }

    #endregion Methods
}
