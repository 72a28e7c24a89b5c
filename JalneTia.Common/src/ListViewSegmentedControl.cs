/*
 * A MAUI view that takes its tabs from markup content into Children and keeps the selection and
 * colours in bindable properties. The index and the value are stored apart, so setting
 * SelectedSegment alone leaves SelectedSegmentValue unchanged until SendValueChanged copies the
 * chosen tab's value across.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JalneTia;

/// <summary>
/// Segmented selector over a list's tabs (its Children). The platform handler draws one segment
/// per tab; SelectedSegment is the chosen index and SelectedSegmentValue the chosen tab's
/// TabValue. SendValueChanged, called after the user picks a segment, brings the value in step
/// with the index and raises ValueChanged.
/// </summary>
[ContentProperty(nameof(Children))]
public class ListViewSegmentedControl : View
{
    public event EventHandler ValueChanged;

    /// <summary>
    /// A plain List with no setter, so adding or removing tabs raises no change notification.
    /// </summary>
    public IList<EntityListTab> Children { get; } = new List<EntityListTab>();

    /// <summary>
    /// Defaults to 0, the first tab, with the default binding mode rather than TwoWay.
    /// </summary>
    public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(ListViewSegmentedControl), 0);

    public int SelectedSegment
    {
        get => (int)GetValue(SelectedSegmentProperty);
        set => SetValue(SelectedSegmentProperty, value);
    }

    /// <summary>
    /// TwoWay by default, so the value SendValueChanged writes flows back to a bound source
    /// property.
    /// </summary>
    public static readonly BindableProperty SelectedSegmentValueProperty = BindableProperty.Create(nameof(SelectedSegmentValue), typeof(object), typeof(ListViewSegmentedControl), null, Microsoft.Maui.Controls.BindingMode.TwoWay);

    public object SelectedSegmentValue
    {
        get => GetValue(SelectedSegmentValueProperty);
        set => SetValue(SelectedSegmentValueProperty, value);
    }

    /// <summary>
    /// Tint defaults to blue, with white selected text and gray for disabled segments.
    /// </summary>
    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(ListViewSegmentedControl), Colors.Blue);

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }

    public static readonly BindableProperty SelectedTextColorProperty = BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(ListViewSegmentedControl), Colors.White);

    public Color SelectedTextColor
    {
        get => (Color)GetValue(SelectedTextColorProperty);
        set => SetValue(SelectedTextColorProperty, value);
    }

    public static readonly BindableProperty DisabledColorProperty = BindableProperty.Create(nameof(DisabledColor), typeof(Color), typeof(ListViewSegmentedControl), Colors.Gray);

    public Color DisabledColor
    {
        get => (Color)GetValue(DisabledColorProperty);
        set => SetValue(DisabledColorProperty, value);
    }

    public void SendValueChanged()
    {
        // An out-of-range index, e.g. -1, or 3 with three tabs, keeps the previous value, yet
        // ValueChanged is still raised.
        if (SelectedSegment >= 0 && SelectedSegment < Children.Count)
        {
            SelectedSegmentValue = Children[SelectedSegment].TabValue;
        }

        ValueChanged?.Invoke(this, EventArgs.Empty);
    }
}
