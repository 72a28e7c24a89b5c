/*
 * Bindable radio-group control whose selected item binds two-way and hands each new selection to a
 * bound command. The group name and radio items are plain bindable properties, and the change
 * callback disables the control while the command runs.
 */
using System.Collections.Generic;
using System.Windows.Input;
using JalneTia.Common.Pages.Common.Controls.Material.Models;
using Mellatra.Core.Extensions;
using Microsoft.Maui.Controls;

namespace JalneTia.Common.Pages.Common.Controls.Material;

public partial class MaterialRadioGroup : ContentView
{
    /// <summary>
    /// Two-way by default, so a selection made in the control flows back to the bound source, and
    /// every change invokes OnSelectedItemChanged.
    /// </summary>
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
        nameof(SelectedItem), typeof(object), typeof(MaterialRadioGroup), null, Microsoft.Maui.Controls.BindingMode.TwoWay, null, OnSelectedItemChanged);

    public static readonly BindableProperty GroupNameProperty = BindableProperty.Create(
        nameof(GroupName), typeof(string), typeof(MaterialRadioGroup), null);

    public static readonly BindableProperty RadioItemsProperty = BindableProperty.Create(
        nameof(RadioItems), typeof(IEnumerable<RadioItem>), typeof(MaterialRadioGroup), null, Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(Command), typeof(ICommand), typeof(MaterialRadioGroup), null, Microsoft.Maui.Controls.BindingMode.OneWay);

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }
    public string GroupName
    {
        get => (string)GetValue(GroupNameProperty);
        set => SetValue(GroupNameProperty, value);
    }

    public IEnumerable<RadioItem> RadioItems
    {
        get => (IEnumerable<RadioItem>)GetValue(RadioItemsProperty);
        set => SetValue(RadioItemsProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public MaterialRadioGroup()
    {
        InitializeComponent();
    }

    private static async void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The command runs only when the control is enabled, a command is bound and CanExecute
        // accepts the new value; otherwise the selection changes without running anything.
        if (bindable is MaterialRadioGroup radioGroup && radioGroup.IsEnabled && radioGroup.Command is not null && radioGroup.Command.CanExecute(newValue))
        {
            // Disabling first makes a selection change arriving during the await fail the
            // IsEnabled check above, so it is not executed.
            radioGroup.IsEnabled = false;

            await radioGroup.Command.RunAsync(newValue!);

            radioGroup.IsEnabled = true;
        }
    }
}
