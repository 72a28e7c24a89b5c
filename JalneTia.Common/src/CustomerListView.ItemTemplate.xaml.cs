/*
 * Builds the customer list's row template: each row is a customer item view bound to one customer
 * entity and to the list's selected id, wrapped in a ViewCell.
 */
using Microsoft.Maui.Controls;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Customers;

namespace JalneTia;

public partial class CustomerListView : MauiView<CustomerListViewModel>
{
    /// <summary>
    /// The factory runs once per created row, so each row gets its own view, bindings and behavior.
    /// </summary>
    protected DataTemplate LoadDataTemplate()
        => new DataTemplate(() =>
            {
                var view = new CustomerListItemView();
                // Source-less bindings resolve against the row's customer entity.
                view.SetBinding(BaseListItemEntityView.KeyProperty, new Microsoft.Maui.Controls.Binding(nameof(CustomerEntity.Id)));
                // FindAncestor reaches the enclosing CustomerListView, so every row compares its
                // key to one shared selected id.
                view.SetBinding(BaseListItemEntityView.SelectedKeyProperty,
                    new Microsoft.Maui.Controls.Binding("ViewModel.SelectedCustomerId",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(CustomerListView))));
                view.SetBinding(CustomerListItemView.NameProperty, new Microsoft.Maui.Controls.Binding(nameof(CustomerEntity.CustomerName)));
                view.SetBinding(CustomerListItemView.ContactNameProperty, new Microsoft.Maui.Controls.Binding(nameof(CustomerEntity.Contact)));
                view.SetBinding(CustomerListItemView.PhysicalAddressProperty, new Microsoft.Maui.Controls.Binding(nameof(CustomerEntity.FormattedPhysicalAddress)));
                view.SetBinding(CustomerListItemView.PhoneNumberProperty, new Microsoft.Maui.Controls.Binding(nameof(CustomerEntity.PhoneNumber)));
                view.Behaviors.Add(new ResizeListItemBehavior { ResizablePropertyNames = ResizableListItemPropertyNames });
                // ListView templates must yield a Cell, hence the ViewCell wrapper.
                return new ViewCell
                {
                    View = view
                };
            });
}
