/*
 * Hooks SelectedItemChanged while the behavior is attached and unhooks it on detach, so the field
 * holds no handler afterwards. On each change the behavior takes the field's binding context and
 * then empties ValidationText.
 */
using JalneTia.Common.Views.Common.Controls.Material;
using JalneTia.Common.Views.Common.Controls.Material.Interfaces;

namespace JalneTia.Common.Views.Common.Behaviors.Modern;

/// <summary>
/// Clears a material picker's validation message as soon as another item is chosen.
/// </summary>
public class ValidationPickerFieldBehavior<T> : Behavior<T> where T : MaterialEntryFieldContainer, IPickerFieldElement
{
    protected override void OnAttachedTo(T field)
    {
        field.SelectedItemChanged += OnSelectedItemChanged;
        base.OnAttachedTo(field);
    }

    protected override void OnDetachingFrom(T field)
    {
        field.SelectedItemChanged -= OnSelectedItemChanged;
        base.OnDetachingFrom(field);
    }

    private void OnSelectedItemChanged(object sender, EventArgs args)
    {
        // The cast holds because the handler is only ever subscribed on a T.
        var field = (T)sender;
        BindingContext = field.BindingContext;
        field.ValidationText = string.Empty;
    }
}
