/*
 * Provides extension methods on InvoiceLineEntity that each build one row for an invoice line
 * screen. Each row is bound straight to the entity's own properties rather than through a view
 * model path. Every method configures its control, sets an automation reference and returns it,
 * leaving placement in a section to the caller. The quantity, unit price, discount and amount rows
 * use the same formats and negative-value rules as InvoiceLineDetailView. The tax rate and work
 * type pickers show an add button only for users with settings access.
 */
using Android.Content;
using Android.Views;
using JalneTia.Common.Services.Settings;

namespace JalneTia
{
    public static class InvoiceLineDetailViewExtensions
    {
        /// <summary>
        /// The product row only displays the bound Product by its ProductCode. It shows an arrow
        /// and raises productTapped on click so the caller can run its own selection.
        /// </summary>
        public static View CreateProductView(this InvoiceLineEntity invoiceLine, Context context, EventHandler productTapped)
        {
            var product = new ListLabelledTextView(context, AppStrings.Product) { Hint = AppStrings.Required, RightItemAccessoryType = ListItemAccessoryType.Arrow };
            product.ItemClick += productTapped;
            product.DisplayPath = nameof(ProductEntity.ProductCode);
            product.LegacyBindings.Add(nameof(product.SelectedItem), invoiceLine, nameof(InvoiceLineEntity.Product));
            product.SetAutomationReference("PriceListItem");
            return product;
        }

        /// <summary>
        /// With an updateCallback, the Text binding is registered through AddWithUpdateCallback
        /// together with that callback; without one, a plain binding is used. The hint marks the
        /// description as required.
        /// </summary>
        public static ListLabelledEditText CreateDescriptionView(this InvoiceLineEntity invoiceLine, Context context, Action updateCallback = null)
        {
            var descriptionView = new ListLabelledEditText(context, AppStrings.Description) { Hint = AppStrings.Required, Orientation = global::Android.Widget.Orientation.Vertical, IsMultiline = true, EntrySize = MultilineEntrySize.Large };
            descriptionView.SetAutomationReference("Description");
            if (updateCallback != null)
            {
                descriptionView.LegacyBindings.AddWithUpdateCallback(nameof(descriptionView.Text), invoiceLine, nameof(InvoiceLineEntity.Description), updateCallback);
            }
            else
            {
                descriptionView.LegacyBindings.Add(nameof(descriptionView.Text), invoiceLine, nameof(InvoiceLineEntity.Description));
            }
            return descriptionView;
        }

        public static View CreateQuantityView(this InvoiceLineEntity invoiceLine, Context context)
        {
            // Quantity rejects negatives and keeps a zero visible; the unit price row below allows
            // negatives and uses the price format.
            var quantityView = new ListLabelledNumberEdit(context, AppStrings.Quantity) { DecimalFormat = DecimalFormat.Quantity, AllowNegatives = false, ClearWhenZero = false };
            quantityView.SetAutomationReference("Quantity");
            quantityView.LegacyBindings.Add(nameof(quantityView.Value), invoiceLine, nameof(InvoiceLineEntity.Quantity));
            return quantityView;
        }

        public static View CreateUnitPriceView(this InvoiceLineEntity invoiceLine, Context context)
        {
            var view = new ListLabelledNumberEdit(context, AppStrings.UnitPrice) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false };
            view.SetAutomationReference("UnitPrice");
            view.LegacyBindings.Add(nameof(view.Value), invoiceLine, nameof(InvoiceLineEntity.UnitPrice));
            return view;
        }

        public static View CreateDiscountView(this InvoiceLineEntity invoiceLine, Context context)
        {
            var view = new ListLabelledPercentageEdit(context, AppStrings.DiscountPercentage) { AllowNegatives = false, ClearWhenZero = false };
            view.SetAutomationReference("DiscountPercentage");
            view.LegacyBindings.Add(nameof(view.Value), invoiceLine, nameof(InvoiceLineEntity.DiscountPercentage));
            return view;
        }

        /// <summary>
        /// The view model is used only for the label text. The value is the line's Amount, shown
        /// one way through the currency converter in a disabled row.
        /// </summary>
        public static View CreateAmountView(this InvoiceLineEntity invoiceLine, Context context, InvoiceLineDetailBaseViewModel viewModel)
        {
            var view = new ListLabelledTextView(context, AppStrings.Amount)
            {
                IsEnabled = false,
                LegacyBindings =
                {
                    { nameof(ListLabelledTextView.LabelText), viewModel, nameof(InvoiceLineDetailBaseViewModel.AmountLabelText) },
                    { nameof(ListLabelledTextView.Text), invoiceLine, nameof(InvoiceLineEntity.Amount), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter() }
                }
            };
            view.SetAutomationReference("Amount");
            return view;
        }

        /// <summary>
        /// Here the enabled state is bound one way to the invoice's HasNoTax through an inverted
        /// converter, so the picker is disabled while that flag is true. No message subscription is
        /// made, so a rate added through the add button is not selected automatically.
        /// </summary>
        public static View CreateTaxRateView(this InvoiceLineEntity invoiceLine, Context context, ITaxRateSettingsService taxRateSettingsService, IRolePermissionService rolePermissionService)
        {
            var taxRate = new ListPickList(context, AppStrings.TaxRate)
            {
                ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = nameof(TaxRateEntity.Description),
            };
            // Permission comes from the role permission service passed in; the add button opens
            // the tax rate settings flow.
            if (rolePermissionService.CanAccessSettings())
            {
                taxRate.IsAddButtonVisible = true;
                taxRate.AddButtonClick = (_, _) => taxRateSettingsService.AddNewTaxRate();
            }
            taxRate.SetAutomationReference("TaxRate");
            taxRate.LegacyBindings.Add(nameof(taxRate.SelectedItem), invoiceLine, nameof(InvoiceLineEntity.TaxRate));
            taxRate.LegacyBindings.Add(nameof(taxRate.IsEnabled), invoiceLine.Invoice, nameof(InvoiceEntity.HasNoTax), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
            return taxRate;
        }

        public static View CreateWorkTypeView(this InvoiceLineEntity invoiceLine, Context context, Func<Task<bool>> addNewWorkType)
        {
            var workType = new ListPickList(context, AppStrings.WorkType);
            workType.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveWorkTypes;
            workType.DisplayPath = nameof(WorkTypeEntity.Name);
            workType.LegacyBindings.Add(nameof(workType.SelectedItem), invoiceLine, nameof(InvoiceLineEntity.WorkType));
            workType.SetAutomationReference("BillingRate");
            // Settings access is read here from the current staff member's role rather than from a
            // permission service. The add handler awaits addNewWorkType and refreshes the picker
            // only when it returns true, so a false result leaves the list unrefreshed.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                workType.IsAddButtonVisible = true;
                workType.AddButtonClick = async (sender, args) =>
                {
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
