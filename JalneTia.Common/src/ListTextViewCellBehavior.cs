/*
 * Attaches to a ListTextViewCell and clears its validation text whenever the cell's value changes.
 * Attaching it to any other VisualElement subscribes to nothing.
 */
using Xamarin.Forms;

namespace JalneTia
{
    public class ListTextViewCellBehavior : Behavior<VisualElement>
    {
        protected override void OnAttachedTo(VisualElement visualElement)
        {
            if (visualElement is ListTextViewCell listTextViewCell)
                listTextViewCell.OnValueChanged += OnValueChanged;
            base.OnAttachedTo(visualElement);
        }
        /// <summary>
        /// Unsubscribing here means the cell no longer holds a delegate to this behavior once the
        /// behavior is removed.
        /// </summary>
        protected override void OnDetachingFrom(VisualElement visualElement)
        {
            if (visualElement is ListTextViewCell listTextViewCell)
                listTextViewCell.OnValueChanged -= OnValueChanged;
            base.OnDetachingFrom(visualElement);
        }

        /// <summary>
        /// Copies the changed cell's BindingContext onto the behavior, then empties ValidationText
        /// so an earlier error disappears as soon as the user edits the value.
        /// </summary>
        private void OnValueChanged(object sender, string newText)
        {
            if (sender is ListTextViewCell)
            {
                var bindable = (BindableObject)sender;
                BindingContext = bindable.BindingContext;
                ClearValidationText((ListTextViewCell)bindable);
            }
        }

        private void ClearValidationText(VisualElement visualElement)
        {
            if (visualElement is ListTextViewCell viewCell)
                viewCell.ValidationText = string.Empty;
        }
    }
}
