/*
 * Builds the Android rows used to edit one invoice line, each bound through its Bindings
 * collection to a property of the InvoiceLineEntity it extends. Callers create several rows from
 * the same entity and add them to table sections, so every row reflects that one line. Rows that
 * need behaviour from outside take it as a parameter: a tap handler for the product row, an
 * optional update callback for the description, the view model for the amount label, and an async
 * add action for work types. Tax rates and work types are read from MellatraDomainContext.Default.
 */
using System;
using JalneTia.Common;
using Xamarin.Forms;
using LabelledCells;
using Android.Views;
using Android.Text.Method;
using Android.Graphics;
using Android.Content;

namespace JalneTia
{
    public static class InvoiceLineDetailViewExtensions
    {
        public static Android.Views.View CreateProductView(this InvoiceLineEntity invoiceLine, Context context, EventHandler productTapped)
        {
            var productView = new ListLabelledTextView(context, AppStrings.Product)
            {
                Hint = AppStrings.Required,
                RightItemAccessoryType = ListItemAccessoryType.Arrow,
            };
            // The row only raises ItemClick; choosing a product is left entirely to the caller's
            // productTapped handler.
            productView.ItemClick += productTapped;

            // DisplayPath names the property of the selected item that is shown as text, so the
            // row shows the product's ProductCode rather than the object itself.
            productView.DisplayPath = "ProductCode";
            productView.Bindings.Add("SelectedItem", invoiceLine, "Product");
            return productView;
        }

        public static ListLabelledEditText CreateDescriptionView(this InvoiceLineEntity invoiceLine, Context context, Action updateCallback = null)
        {
            var descView = new ListLabelledEditText(context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Android.Widget.Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Small
            };
            // With a callback the binding is added through AddWithUpdateCallback so the caller
            // hears about each update; MiscInvoiceLineDetailv2View passes SetupCoachMarks here to
            // reposition its coach mark. Without one, a plain binding is added.
            if (updateCallback != null)
            {
                descView.Bindings.AddWithUpdateCallback("Text", invoiceLine, "Description", updateCallback);
            }
            else
            {
                descView.Bindings.Add("Text", invoiceLine, "Description");
            }

            return descView;
        }

        public static Android.Views.View CreateQuantityView(this InvoiceLineEntity invoiceLine, Context context)
        {
            // Quantity rejects negatives, and ClearWhenZero false keeps a zero on screen instead
            // of blanking the field.
            var quantityView = new ListLabelledNumberEdit(context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
            };
            quantityView.Bindings.Add("Value", invoiceLine, "Quantity");
            return quantityView;
        }

        public static Android.Views.View CreateUnitPriceView(this InvoiceLineEntity invoiceLine, Context context)
        {
            // Unlike quantity and discount, unit price accepts negatives, so a line can carry a
            // negative price.
            var unitPriceView = new ListLabelledNumberEdit(context, AppStrings.UnitPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false,
            };
            unitPriceView.Bindings.Add("Value", invoiceLine, "UnitPrice");
            return unitPriceView;
        }

        public static Android.Views.View CreateDiscountView(this InvoiceLineEntity invoiceLine, Context context)
        {
            // Discount is a percentage edit bound to DiscountPercentage; negatives are refused and
            // zero stays visible.
            var discountView = new ListLabelledPercentageEdit(context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false,
            };
            discountView.Bindings.Add("Value", invoiceLine, "DiscountPercentage");
            return discountView;
        }
        
        public static Android.Views.View CreateAmountView(this InvoiceLineEntity invoiceLine, Context context, InvoiceLineDetailBaseViewModel viewModel)
        {
            // Display only: the row is disabled, its label comes from the view model's
            // AmountLabelText, and Amount is bound OneWay through a currency converter so the row
            // never writes back to the line.
            var amountView = new ListLabelledTextView(context, AppStrings.Amount)
            {
                IsEnabled = false,
            };
            amountView.Bindings.Add("LabelText", viewModel, "AmountLabelText");
            amountView.Bindings.Add("Text", invoiceLine, "Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            return amountView;
        }

        public static Android.Views.View CreateTaxRateView(this InvoiceLineEntity invoiceLine, Context context)
        {
            // ItemsSource is assigned once from ActiveTaxRates, unlike the work type list, which
            // is read through a function on each use.
            var taxRateView = new ListPickList(context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = "Description",
            };
            taxRateView.Bindings.Add("SelectedItem", invoiceLine, "TaxRate");
            // Enabled state comes from the parent invoice, inverted: HasNoTax true gives IsEnabled
            // false, so a tax-free invoice locks the tax rate.
            taxRateView.Bindings.Add("IsEnabled", invoiceLine.Invoice, "HasNoTax", BindingMode.OneWay, new InvertedBooleanConverter());
            return taxRateView;
        }

        public static Android.Views.View CreateWorkTypeView(this InvoiceLineEntity invoiceLine, Context context, Func<System.Threading.Tasks.Task<bool>> addNewWorkType)
        {
            // ItemsSourceFunc re-reads ActiveWorkTypes, which is what lets Refresh show a work
            // type added after the row was built.
            var workType = new ListPickList(context, AppStrings.WorkType)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes,
                DisplayPath = "Name",
            };
            workType.Bindings.Add("SelectedItem", invoiceLine, "WorkType");
            // The add button is offered only when the current staff member's role can access
            // settings.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                // addNewWorkType reports true when a work type was added; only then is the list
                // refreshed, and a false result leaves it untouched.
                workType.AddButtonClick += async (sender, args) =>
                {
                    // Add new Work Type
                    if (await addNewWorkType())
                    {
                        workType.Refresh();
                    }
                };
            }
            return workType;
        }
    }
}
