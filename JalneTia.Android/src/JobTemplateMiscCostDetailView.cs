/*
 * Builds the edit page for a single misc cost line on a job template, with every field bound to
 * ViewModel.JobTemplateMiscCost. The two overrides supply the page's content to ToolBarTableView:
 * InitializeToolBar sets the title and buttons, and InitializeTableView fills one table section.
 * Which fields appear depends on the current staff member's role and on customer mode, both read
 * when the table is built. Whether the line is newly added decides two things: Cancel or Back in
 * the toolbar, and whether a Delete button is shown.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Runtime.Versioning;

namespace JalneTia
{
    /// <summary>
    /// Edit page for one misc cost line on a job template. It has no unbind step, so its bindings
    /// are left to the base class.
    /// </summary>
    public class JobTemplateMiscCostDetailView : ToolBarTableView<JobTemplateMiscCostDetailViewModel>
    {
        public JobTemplateMiscCostDetailView(MainActivity mainActivity, JobTemplateMiscCostDetailViewModel viewModel)
            : base(mainActivity, viewModel) { }

        /// <summary>
        /// Done always calls ViewModel.Done. The left button is chosen from the line's entity state
        /// at the moment the toolbar is built.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobMiscCost;
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
            // A new line offers Cancel, which discards the add. An existing line offers Back,
            // which leaves the page without saving.
            toolBar.LeftView = ViewModel.JobTemplateMiscCost.EntityState == EntityState.Added
                ? new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd)
                : new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // All fields go into this one section, so their order on screen is the order of the
            // Add calls below.
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                IsMultiline = true,
                Orientation = Orientation.Vertical,
                EntrySize = MultilineEntrySize.Medium,
                IsEnabled = true
            };
            description.LegacyBindings.Add("Text", ViewModel.JobTemplateMiscCost, "Description");
            section.Add(description);

            // Negative quantities are blocked, but cost and sell price allow negatives.
            ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true
            };
            quantity.LegacyBindings.Add("Value", ViewModel.JobTemplateMiscCost, "Quantity");
            section.Add(quantity);

            // Price, profit, amount and tax fields appear only for roles that can access reports.
            // Cost and gross profit are also hidden in customer mode.
            if (AppContext.Current.StaffMember.Role.CanAccessReports)
            {
                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    // Cost and gross profit each check customer mode on their own. This lets sell
                    // price stay between them: the order is quantity, cost, sell price, gross
                    // profit, amount, tax rate. In customer mode only sell price, amount and tax
                    // rate are left.
                    ListLabelledNumberEdit costPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                    {
                        DecimalFormat = DecimalFormat.Price,
                        AllowNegatives = true,
                        ClearWhenZero = false,
                        IsEnabled = true
                    };
                    costPrice.LegacyBindings.Add("Value", ViewModel.JobTemplateMiscCost, "Cost");
                    section.Add(costPrice);
                }

                ListLabelledNumberEdit sellPrice = new ListLabelledNumberEdit(Context, AppStrings.SellPrice)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false,
                    IsEnabled = true
                };
                sellPrice.LegacyBindings.Add("Value", ViewModel.JobTemplateMiscCost, "UnitPrice");
                section.Add(sellPrice);

                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    ListLabelledTextView grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                    {
                        IsEnabled = false
                    };
                    // Gross profit is disabled and bound one way, so it only shows the entity's
                    // value as currency text and never writes back.
                    grossProfit.LegacyBindings.Add("Text", ViewModel.JobTemplateMiscCost, "GrossProfit", LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                    section.Add(grossProfit);
                }

                ListLabelledTextView amount = new ListLabelledTextView(Context)
                {
                    IsEnabled = false
                };
                // The amount label comes from the view model, so its wording can change instead of
                // being fixed.
                amount.LegacyBindings.Add("LabelText", ViewModel, "AmountLabelText");
                // Like gross profit, amount is a read-only display of the entity's value,
                // formatted as currency.
                amount.LegacyBindings.Add("Text", ViewModel.JobTemplateMiscCost, "Amount", LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                section.Add(amount);

                // Tax rates are offered from the active rates and shown by their Description.
                // Enabled is set once here rather than bound, so it reflects the parent template's
                // HasNoTax at the time the page is built.
                ListPickList taxRateId = new ListPickList(Context, AppStrings.TaxRate)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                    DisplayPath = "Description",
                    IsEnabled = !ViewModel.JobTemplateMiscCost.JobTemplate.HasNoTax
                };
                taxRateId.LegacyBindings.Add("SelectedItem", ViewModel.JobTemplateMiscCost, "TaxRate");
                section.Add(taxRateId);
            }

            // AllowUnselect lets the user clear a chosen task, which fits its Optional hint.
            ListPickList jobTask = new ListPickList(Context, AppStrings.JobTask)
            {
                Hint = AppStrings.Optional,
                AllowUnselect = true,
                DisplayPath = "DisplayName",
                IsEnabled = true
            };
            // The task choices come from the parent template's tasks. The picker is hidden when
            // the template has no tasks, and it is optional.
            jobTask.LegacyBindings.Add("ItemsSource", ViewModel.JobTemplateMiscCost.JobTemplate, "JobTemplateTasks");
            jobTask.LegacyBindings.Add("SelectedItem", ViewModel.JobTemplateMiscCost, "JobTemplateTask");
            // Unlike the tax picker's enabled state, visibility is bound to HasTasks, so it
            // follows changes to the parent template.
            jobTask.LegacyBindings.Add("IsVisible", ViewModel.JobTemplateMiscCost.JobTemplate, "HasTasks");
            section.Add(jobTask);

            // The entered-by and entered-on fields are disabled, so they are display only.
            ListLabelledTextView createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false
            };
            createdBy.LegacyBindings.Add("Text", ViewModel.JobTemplateMiscCost, "CreatedBy");
            section.Add(createdBy);

            ListLabelledTextView createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };
            // The creation time is shown one way using the short date and time format.
            createdOn.LegacyBindings.Add("Text", ViewModel.JobTemplateMiscCost, "CreatedOn", LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.Short));
            section.Add(createdOn);

            // A newly added line gets no Delete button; it is dropped through Cancel in the
            // toolbar instead. Only lines in any other entity state can be deleted from here.
            if (ViewModel.JobTemplateMiscCost.EntityState != EntityState.Added)
            {
                section.Add(new ListButton(Context, SystemButtonType.Delete, ViewModel.Delete));
            }
        }
    }
}
