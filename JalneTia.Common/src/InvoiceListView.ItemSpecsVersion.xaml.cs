/*
 * Sets up the invoice list's columns and the template that builds each row. The constructor fills
 * ItemSpecs with one spec per column and assigns LoadDataTemplate. That template creates an
 * InvoiceListItemView per cell and binds its properties to InvoiceEntity fields, along with the
 * selected id from an ancestor MauiView. GetStaticResource supplies the converters the template
 * needs, looking first in this view's resources and then in the application's.
 */
using System.ComponentModel;
using CommunityToolkit.Maui.Markup;
using JalneTia.Common.Extensions;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Invoices;

namespace JalneTia;

public partial class InvoiceListView : MauiView<InvoiceListViewModel>
{
    private static readonly string[] ResizableListItemPropertyNames =
    {
    };

    public InvoiceListView()
    {
        // Loads the XAML, including this view's Resources, which GetStaticResource searches before
        // the application resources.
        InitializeComponent();
        Views = new AsyncObservableCollection<ViewCellEntity>();
        // Each spec ties a column to an item view property through PropertyName, sets its header
        // width and text, and gives the path used for sorting in SortPropertyName; the Total
        // column, keyed DecimalStringConverter, sets no SortPropertyName.
        ItemSpecs = new List<ItemSpec>
        {
            new()
            {
                PropertyName = "Description",
                HeaderWidth = ItemSizes.INVOICE_LIST_ITEM_WIDTH_XXX_LARGE,
                HeaderText = "Description",
                SortPropertyName = "Description"
            },
            new()
            {
                PropertyName = "StatusBadgeProperties",
                HeaderWidth = ItemSizes.INVOICE_LIST_ITEM_WIDTH_XXX_SMALL,
                HeaderText = "Status",
                SortPropertyName = "StatusBadgeProperties.Text"
            },
            new()
            {
                PropertyName = "DecimalStringConverter",
                HeaderWidth = ItemSizes.INVOICE_LIST_ITEM_WIDTH_XX_SMALL,
                HeaderText = "ObjeType_Total"
            },
            new()
            {
                PropertyName = "Number",
                HeaderWidth = ItemSizes.INVOICE_LIST_ITEM_WIDTH_XXX_SMALL,
                HeaderText = "DocNo",
                SortPropertyName = "InvoiceNumber",
            },
            new()
            {
                PropertyName = "CustomerNumber",
                HeaderWidth = ItemSizes.INVOICE_LIST_ITEM_WIDTH_X_SMALL,
                HeaderText = "CustNo",
                SortPropertyName = "CustomerNumber",
            },
            new()
            {
                PropertyName = "CustomerText",
                HeaderWidth = ItemSizes.INVOICE_LIST_ITEM_WIDTH_XXXXL_LARGE,
                HeaderText = "Customer",
                SortPropertyName = "CustomerAndCustomerLocationCaption",
            },

            new()
            {
                PropertyName = "EmailStatusConverter",
                HeaderWidth = ItemSizes.INVOICE_LIST_ITEM_WIDTH_XXX_SMALL,
                HeaderText = "Sent Status",
                SortPropertyName = "LastEmailStatus",
            },
        };

        // The lambda runs each time a cell is created, not here, so the converter lookups below
        // happen per row and a missing resource fails at row creation.
        LoadDataTemplate = new DataTemplate(() =>
        {
            var cell = new ViewCell();

            var invoiceListItemView = new InvoiceListItemView();

            invoiceListItemView.SetBinding(
                InvoiceListItemView.KeyProperty,
                new Binding(nameof(InvoiceEntity.Id)));

            // Unlike the other bindings, this one does not read the row's InvoiceEntity; it reads
            // ViewModel.SelectedInvoiceId from the nearest MauiView ancestor, so each row gets
            // both its own Id as Key and the current selection.
            invoiceListItemView.SetBinding(
                InvoiceListItemView.SelectedKeyProperty,
                new Binding(
                    "ViewModel.SelectedInvoiceId",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MauiView))));

            invoiceListItemView.SetBinding(
                InvoiceListItemView.InvoiceNumberProperty,
                new Binding(nameof(InvoiceEntity.InvoiceNumber)));

            invoiceListItemView.SetBinding(
                InvoiceListItemView.CustomerInfoProperty,
                new Binding(nameof(InvoiceEntity.CustomerAndCustomerLocationCaption)));

            // If neither resource dictionary holds this key, GetStaticResource throws
            // KeyNotFoundException while the cell is being built.
            invoiceListItemView.SetBinding(
                InvoiceListItemView.SentStatusProperty,
                new Binding(
                    nameof(InvoiceEntity.LastEmailStatus),
                    converter: (IValueConverter)GetStaticResource("EmailStatusConverter")));

            invoiceListItemView.SetBinding(
                InvoiceListItemView.DescriptionProperty,
                new Binding(nameof(InvoiceEntity.Description)));

            // The parameter is a .NET composite format string: if the converter applies it with
            // string.Format, 1234.5 becomes "1,234.50" with invariant-culture separators.
            invoiceListItemView.SetBinding(
                InvoiceListItemView.TotalProperty,
                new Binding(
                    nameof(InvoiceEntity.Total),
                    converter: (IValueConverter)GetStaticResource("DecimalStringConverter"),
                    converterParameter: "{0:#,##0.00}"));

            invoiceListItemView.SetBinding(
                InvoiceListItemView.StatusBadgePropertiesProperty,
                new Binding(nameof(InvoiceEntity.StatusBadge)));

            // Each row gets its own behavior instance, sharing the static property-name array.
            invoiceListItemView.Behaviors.Add(new ResizeListItemBehavior()
            {
                ResizablePropertyNames = ResizableListItemPropertyNames
            });

            cell.View = invoiceListItemView;
            return cell;
        });
    }

    /// <summary>
    /// Because this view's entries are checked first, they override application-wide resources with
    /// the same key.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var resource))
            return resource;

        // If Application.Current is null, the application dictionary is skipped and the exception
        // below is thrown.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out resource))
            return resource;

        throw new KeyNotFoundException(key);
    }
}
