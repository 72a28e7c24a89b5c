/*
 * Describes one tab of a segmented list view: its value, position, title, access flag, empty-state
 * text and info, item template, and the commands for item clicks and the floating action button.
 * The title, the access flag and both commands are bindable properties, so they can follow a view
 * model. Whenever the title changes, TabTitleChanged is raised with this tab's TabIndex so the
 * owner can tell which tab to relabel. TabIndex should be set before the title is bound, or
 * listeners receive the default index 0.
 */
using Microsoft.Maui.Controls;
using System;
using System.Windows.Input;

namespace JalneTia;

public class EntityListTab : BindableObject
{
    public object TabValue { get; set; }

    public int TabIndex { get; set; }

    public ListViewSegmentedControl ParentSegmentedControl { get; set; }

    public event Action<int> TabTitleChanged;

    public string TabTitle
    {
        get => (string)GetValue(TabTitleProperty);
        set => SetValue(TabTitleProperty, value);
    }

    /// <summary>
    /// The callback passes only TabIndex, not the new title, so listeners must read TabTitle
    /// themselves.
    /// </summary>
    public static readonly BindableProperty TabTitleProperty = BindableProperty.Create(nameof(TabTitle), typeof(string), typeof(EntityListTab), default(string), propertyChanged: (bindable, value, newValue) =>
    {
        if(bindable is EntityListTab entityTab)
        {
            entityTab.TabTitleChanged?.Invoke(entityTab.TabIndex);
        }
    });

    public bool CanAccessTab
    {
        get => (bool)GetValue(CanAccessTabProperty);
        set => SetValue(CanAccessTabProperty, value);
    }

    /// <summary>
    /// Defaults to true, so a tab is accessible unless it is set to false.
    /// </summary>
    public static readonly BindableProperty CanAccessTabProperty = BindableProperty.Create(nameof(CanAccessTab), typeof(bool), typeof(EntityListTab), true);

    public string EmptyStateText { get; set; }

    public ICommand ListItemClickCommand
    {
        get => (ICommand)GetValue(ListItemClickCommandProperty);
        set => SetValue(ListItemClickCommandProperty, value);
    }

    public static readonly BindableProperty ListItemClickCommandProperty = BindableProperty.Create(nameof(ListItemClickCommand), typeof(ICommand), typeof(EntityListTab), default(ICommand));


    public DataTemplate ListItemTemplate { get; set; }

    public ICommand ListFabButtonCommand
    {
        get => (ICommand)GetValue(ListFabButtonCommandProperty);
        set => SetValue(ListFabButtonCommandProperty, value);
    }

    

    public static readonly BindableProperty ListFabButtonCommandProperty = BindableProperty.Create(nameof(ListFabButtonCommand), typeof(ICommand), typeof(EntityListTab), default(ICommand));

    public ListViewEmptyStateInfo EmptyStateInfo { get; set; }

    
}
