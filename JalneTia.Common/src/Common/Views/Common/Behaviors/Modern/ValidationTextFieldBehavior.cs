/*
 * Subscribes to EntryTextChanged on attach and removes the subscription on detach. Each text
 * change copies the field's binding context onto the behavior and then blanks ValidationText, so a
 * stale message goes away with the first edit.
 */
using JalneTia.Common.Views.Common.Controls.Material;
using JalneTia.Common.Views.Common.Controls.Material.Interfaces;

namespace JalneTia.Common.Views.Common.Behaviors.Modern;

/// <summary>
/// Clears a material text field's validation message as soon as its text changes.
/// </summary>
public class ValidationTextFieldBehavior<T> : Behavior<T> where T : MaterialEntryFieldContainer, ITextFieldElement
{
    protected override void OnAttachedTo(T field)
    {
        field.EntryTextChanged += OnEntryTextChanged;
        base.OnAttachedTo(field);
    }

    protected override void OnDetachingFrom(T field)
    {
        field.EntryTextChanged -= OnEntryTextChanged;
        base.OnDetachingFrom(field);
    }

    private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
    {
        // The cast holds because OnAttachedTo subscribes this handler only on a T.
        var field = (T)sender;
        BindingContext = field.BindingContext;
        field.ValidationText = string.Empty;
    }
}
