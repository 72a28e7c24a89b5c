/*
 * Clears the validation message of a list text, numeric or staff-member-username editor whenever
 * its text changes. The same type checks run in OnAttachedTo, OnDetachingFrom, the handler and
 * ClearValidationText, so a new editor type has to be added to all four. An element of any other
 * type can still be attached, but it gets no subscription and nothing happens.
 */
using Microsoft.Maui.Controls;

namespace JalneTia;

public class ListEntryTextBehavior : Behavior<VisualElement>
{
    #region Behavior overrides

    protected override void OnAttachedTo(VisualElement visualElement)
    {
        // The first matching type wins, and the detach branches test in the same order, so the
        // handler is removed from the same event it was added to.
        if (visualElement is ListEntryText listEntryText)
        {
            listEntryText.EntryTextChanged += OnEntryTextChanged;
        }
        else if (visualElement is ListEntryNumeric listEntryNumeric)
        {
            listEntryNumeric.EntryTextChanged += OnEntryTextChanged;
        }
        else if (visualElement is ListStaffMemberUsernameEditor staffMemberUsername)
        {
            staffMemberUsername.EntryTextChanged += OnEntryTextChanged;
        }

        base.OnAttachedTo(visualElement);
    }

    protected override void OnDetachingFrom(VisualElement visualElement)
    {
        if (visualElement is ListEntryText listEntryText)
        {
            listEntryText.EntryTextChanged -= OnEntryTextChanged;
        }
        else if (visualElement is ListEntryNumeric listEntryNumeric)
        {
            listEntryNumeric.EntryTextChanged -= OnEntryTextChanged;
        }
        else if (visualElement is ListStaffMemberUsernameEditor staffMemberUsername)
        {
            staffMemberUsername.EntryTextChanged -= OnEntryTextChanged;
        }

        base.OnDetachingFrom(visualElement);
    }

    #endregion Behavior overrides

    #region Event handlers

    private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
    {
        // Ignores senders of other types before the VisualElement cast and the ClearValidationText
        // dispatch.
        if (sender is ListEntryText || sender is ListEntryNumeric || sender is ListStaffMemberUsernameEditor)
        {
            var visualElement = (VisualElement)sender;
            // Copies the editor's binding context onto the behavior on each change, since a
            // behavior does not take it from its element.
            BindingContext = visualElement.BindingContext;
            ClearValidationText(visualElement);
        }
    }

    #endregion Event handlers

    #region Methods

    private void ClearValidationText(VisualElement visualElement)
    {
        if (visualElement is ListEntryText listEntryText)
        {
            listEntryText.ValidationText = string.Empty;
        }
        else if (visualElement is ListEntryNumeric listEntryNumeric)
        {
            listEntryNumeric.ValidationText = string.Empty;
        }
        else if (visualElement is ListStaffMemberUsernameEditor staffMemberUsername)
        {
            staffMemberUsername.ValidationText = string.Empty;
        }
    }

    #endregion Methods
}
