/*
 * Builds the row template for the estimate list, where each row is a ViewCell holding an
 * EstimateListItemView whose properties bind to fields of that row's estimate. Converters are
 * looked up by key when the template is realized, from the view's resources first and then the
 * application's. Rows are highlighted by comparing each row's Id key with the selected estimate id
 * on the nearest ancestor MauiView's view model.
 */
namespace JalneTia;

using Common.Views.Common.Controls.Layouts.FilteredListView;
using Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using Common.Views.Common.Controls.Modern.ListViews;
using Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Estimates;

public partial class EstimateListView : MauiView<EstimateListViewModel>
{
    private DataTemplate CreateEstimateItemTemplate()
    {
        // The factory runs once per realized cell, so each row gets its own item view, bindings
        // and behavior instance.
        return new DataTemplate(() =>
        {
            var cell = new ViewCell();

            var itemView = new EstimateListItemView();
            itemView.SetBinding(BaseListItemEntityView.KeyProperty, nameof(EstimateEntity.Id));
            itemView.SetBinding(
                BaseListItemEntityView.SelectedKeyProperty,
                new Microsoft.Maui.Controls.Binding(
                    "ViewModel.SelectedEstimateId",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MauiView))));
            itemView.SetBinding(EstimateListItemView.EstimateNumberProperty, nameof(EstimateEntity.EstimateNumber));
            itemView.SetBinding(EstimateListItemView.CustomerInfoProperty, nameof(EstimateEntity.CustomerAndCustomerLocationCaption));
            itemView.SetBinding(
                EstimateListItemView.SentStatusProperty,
                new Microsoft.Maui.Controls.Binding(nameof(EstimateEntity.LastEmailStatus), converter: FindConverter("EmailStatusConverter")));
            itemView.SetBinding(EstimateListItemView.DescriptionProperty, nameof(EstimateEntity.Description));
            // The parameter is a numeric format string; applied to 1234.5 it gives 1,234.50.
            itemView.SetBinding(
                EstimateListItemView.TotalProperty,
                new Microsoft.Maui.Controls.Binding(
                    nameof(EstimateEntity.Total),
                    converter: FindConverter("DecimalStringConverter"),
                    converterParameter: "{0:#,##0.00}"));
            itemView.SetBinding(
                EstimateListItemView.StatusBadgePropertiesProperty,
                new Microsoft.Maui.Controls.Binding(nameof(EstimateEntity.Status), converter: FindConverter("EstimateStatusConverter")));

            itemView.Behaviors.Add(new ResizeListItemBehavior() {ResizablePropertyNames = ResizableListItemPropertyNames});

            cell.View = itemView;
            return cell;
        });
    }

    /// <summary>
    /// Returns null if the key is in neither dictionary or the value found isn't an
    /// IValueConverter, and a binding with a null converter passes values through unconverted.
    /// </summary>
    private IValueConverter FindConverter(string key)
    {
        // The ?? false treats a missing Application.Current as a failed lookup instead of
        // throwing.
        if (Resources.TryGetValue(key, out var value)
            || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
        {
            return value as IValueConverter;
        }

        return null;
    }
}
