/*
 * Wraps a ListViewSegmentedControl so that a list of radio items becomes segment tabs, with the
 * selection exchanged as the item's key through SelectedItem. Setting RadioItems rebuilds the tabs
 * from the visible items. SelectedItem is mapped to a tab index for display and written back
 * two-way when the user picks a tab. Each later change of SelectedItem may run Command with the
 * new key, and the control stays disabled until that command finishes.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;
using Mellatra.Core.Extensions;
using JalneTia.Common.Pages.Common.Controls.Material.Models;
using JalneTia.Common.Pages.Common.Extensions;

namespace JalneTia.Common.Pages.Common.Controls.Modern
{
    using BindingMode = Microsoft.Maui.Controls.BindingMode;

    public class SegmentControl : ContentView
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(
                nameof(SelectedItem),
                typeof(object),
                typeof(SegmentControl),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnSelectedItemChanged);

        public static readonly BindableProperty GroupNameProperty =
            BindableProperty.Create(
                nameof(GroupName),
                typeof(string),
                typeof(SegmentControl),
                null,
                BindingMode.OneWay);

        public static readonly BindableProperty RadioItemsProperty =
            BindableProperty.Create(
                nameof(RadioItems),
                typeof(IEnumerable<RadioItem>),
                typeof(SegmentControl),
                null,
                BindingMode.OneWay,
                propertyChanged: OnRadioItemsChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof(Command),
                typeof(ICommand),
                typeof(SegmentControl),
                null,
                BindingMode.OneWay);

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

        public SegmentControl()
        {
            Content = Render();
        }

        View Render()
        {
            var segmentedControl = new ListViewSegmentedControl
            {
                SelectedTextColor = StyleHelper.SegmentSelectionColor,
                TintColor = StyleHelper.DuctTape
            }.Fill();

            // Converts the selected key into the tab's position among visible items only, matching
            // how OnRadioItemsChanged builds the tabs. With visible keys A, B and C and
            // SelectedItem B, the result is 1. A key that is not found, or no items at all, gives
            // -1.
            segmentedControl.Bind(ListViewSegmentedControl.SelectedSegmentProperty, nameof(SelectedItem),
                convert: (object selectedKey) =>
                {
                    var sourceValues =
                        RadioItems?.Where(radioItem => radioItem.IsVisible).ToList()
                        ?? new List<RadioItem>();

                    var selectedTab =
                        sourceValues.FirstOrDefault(tab => tab.Key.Equals(selectedKey));

                    return selectedTab == null ? -1 : sourceValues.IndexOf(selectedTab);
                }, source: this);
            // This two-way binding carries the user's pick back into SelectedItem, which in turn
            // raises OnSelectedItemChanged.
            segmentedControl.Bind(ListViewSegmentedControl.SelectedSegmentValueProperty, nameof(SelectedItem), mode: BindingMode.TwoWay, source: this);

            return segmentedControl;
        }

        static void OnRadioItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null RadioItems returns here and leaves the existing tabs in place.
            if (bindable is not SegmentControl { Content : ListViewSegmentedControl segmentedControl } ||
                newValue is not IEnumerable<RadioItem> radioItems)
                return;

            // Visibility is checked only when RadioItems is replaced. An item whose IsVisible
            // changes later keeps or lacks its tab, and only its CanAccessTab binding follows the
            // change.
            segmentedControl.Children.Fill(
                radioItems
                    .Where(radioItem => radioItem.IsVisible)
                    .Select(radioItem =>
                        new EntityListTab { TabValue = radioItem.Key }
                            .Bind(EntityListTab.TabTitleProperty, nameof(RadioItem.Caption), source: radioItem)
                            .Bind(EntityListTab.CanAccessTabProperty, nameof(RadioItem.IsVisible), source: radioItem))
                    .ToArray());
        }

        static async void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null old value means this is the first assignment, so setting an initial selection
            // never runs the command. A disabled control also skips it, which drops selections
            // made while a previous command is still running.
            if (bindable is not SegmentControl radioGroup || radioGroup.IsEnabled == false ||
                oldValue is null || radioGroup.Command is null || !radioGroup.Command.CanExecute(newValue))
            {
                return;
            }

            // Disabling before the await keeps further taps from starting overlapping command
            // runs.
            radioGroup.IsEnabled = false;
            // If the command throws, the exception is reported and the control is enabled again.
            try
            {
                await radioGroup.Command.RunAsync(newValue);
            }
            catch (System.Exception exception)
            {
                // Because this handler is async void, an exception left unhandled here could not
                // be caught by any caller.
                exception.HandleException();
            }
            finally
            {
                radioGroup.IsEnabled = true;
            }
        }
    }
}
