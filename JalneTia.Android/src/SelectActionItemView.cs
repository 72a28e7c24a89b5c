/*
 * A picker for ActionItem entries that styles each row from the view model's flags and binds it to
 * an ItemSelection wrapper. Multi-select uses a tick row and single-select a radio-style row.
 * HighlightItemTitle chooses the title color, and ShowNoItemsAccessory hides both the check icon
 * and the right accessory. Each row shows the action's caption, description and enabled state one
 * way, while the tick state is bound two-way to IsSelected so taps update the selection.
 */
using AndroidX.Core.Content;
using Android.Content;
using Android.Views;
using Android.Widget;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace JalneTia
{
    public class SelectActionItemView : SelectItemView<ActionItem>
    {
        public SelectActionItemView(MainActivity mainActivity, SelectItemViewModel<ActionItem> viewModel) : base(mainActivity, viewModel)
        {
        }
        
        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            // The radio row is held in a ListTickMessageView variable, so both row types share the
            // setup below and the cast in OnBindItemView.
            ListTickMessageView itemView = ViewModel.AllowMultiSelect ? new ListTickMessageView(Context) : new ListRadioTickMessageView(Context);
            var colorResourceId = ViewModel.HighlightItemTitle ? Resource.Color.textedittext_text_color_selector : Resource.Color.text_secondary;
            itemView.DisabledBackgroundColor = StyleHelper.Aluminium.ToAndroid();
            itemView.SetTitleTextColor(ContextCompat.GetColorStateList(Context, colorResourceId));
            itemView.ShowCheckIcon = !ViewModel.ShowNoItemsAccessory;
            if (ViewModel.ShowNoItemsAccessory)
            {
                itemView.RightItemAccessoryType = ListItemAccessoryType.Gone;
            }

            e.View = itemView;
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            ListTickMessageView itemView = (ListTickMessageView)e.View;
            // Items are ItemSelection wrappers rather than bare ActionItem values, and the action
            // itself is read from Item.
            ItemSelection<ActionItem> item = (ItemSelection<ActionItem>)e.Item;
            ActionItem actionItem = item.Item;
            itemView.LegacyBindings.Clear();
            itemView.LegacyBindings.Add(nameof(ListTickMessageView.TitleText), actionItem, nameof(ActionItem.Caption), LegacyBindingMode.OneWay, null, null);
            itemView.LegacyBindings.Add(nameof(ListTickMessageView.DetailText), actionItem, nameof(ActionItem.Description), LegacyBindingMode.OneWay, null, null);
            itemView.LegacyBindings.Add(nameof(ListTickMessageView.IsEnabled), actionItem, nameof(ActionItem.IsEnabled), LegacyBindingMode.OneWay, null, null);
            // Only the tick state is two-way, so a tap writes back to IsSelected on the wrapper
            // while the text fields only follow the action.
            itemView.LegacyBindings.Add(nameof(ListTickMessageView.IsChecked), item, nameof(ItemSelection<ActionItem>.IsSelected), LegacyBindingMode.TwoWay, null, null);
        }
        
    }
}
