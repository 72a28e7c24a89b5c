/*
 * Scrolls a configured ScrollView to a target element whenever the attached element reports focus
 * through IVisualElement.OnFieldFocused. Elements that do not implement that interface get no
 * subscription.
 */
using System;
using Microsoft.Maui.Controls;

namespace JalneTia;

public class ScrollToOnFocusBehavior : Behavior<VisualElement>
{
    #region Properties

    public ScrollView ScrollView { get; set; }

    /// <summary>
    /// This is the element to bring into view; leaving it null turns the focus handler into a
    /// no-op.
    /// </summary>
    public VisualElement ScrollTo { get; set; }

    public ScrollToPosition ScrollToPosition { get; set; }

    #endregion Properties

    #region Behavior overrides

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        if (bindable is IVisualElement visualElement)
        {
            visualElement.OnFieldFocused += BindableOnFocused;
        }
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        base.OnDetachingFrom(bindable);
        if (bindable is IVisualElement visualElement)
        {
            visualElement.OnFieldFocused -= BindableOnFocused;
        }
    }

    #endregion Behavior overrides

    #region Event handlers

    /// <summary>
    /// Async void because it is an event handler; the animated scroll is awaited and uses the
    /// ScrollToPosition set on the behavior.
    /// </summary>
    private async void BindableOnFocused(object sender, FocusEventArgs focusEventArgs)
    {
        if (ScrollTo == null)
        {
            return;
        }

        await ScrollView.ScrollToAsync(ScrollTo, ScrollToPosition, true);
    }

    #endregion Event handlers
}
