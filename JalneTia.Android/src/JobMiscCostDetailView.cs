/*
 * Detail screen for one miscellaneous cost on a job. The toolbar and rows depend on two values
 * read once: whether the cost is newly added (EntityState.Added) and whether the parent job can be
 * updated, which enables or disables every input. Pricing rows appear only for added rows or roles
 * that can access reports, and customer mode also hides unit cost and gross profit. Inputs bind to
 * paths under JobMiscCost on the view model, and derived amounts are read-only one-way bindings.
 * An audit section always follows, and a delete section appears only for existing editable rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using JalneTia.Common;

namespace JalneTia
{
    public class JobMiscCostDetailView : ToolBarTableView<JobMiscCostDetailViewModel>
    {
        public JobMiscCostDetailView(MainActivity mainActivity, JobMiscCostDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobMiscCost;

            // Added rows get Cancel/Done. IsNew chooses between a Cancel button and a grey Remove
            // button, and both call CancelAdd.
            if (this.ViewModel.JobMiscCost.EntityState == EntityState.Added)
            {
                // This is an added row, so show a Cancel/Done toolbar

                var cancelButton = this.ViewModel.IsNew ?
                    new ToolBarButton(this.Context, SystemButtonType.Cancel, () => this.ViewModel.CancelAdd()) :
                    new ToolBarButton(this.Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () => this.ViewModel.CancelAdd()).SetAutomationIdForView("Remove");

                // Remove carries the automation id "Remove" for UI tests; the Cancel variant sets
                // none.
                toolBar.LeftView = cancelButton;

                var doneButton   = new ToolBarButton(this.Context, SystemButtonType.Done,   () => this.ViewModel.Done());
                toolBar.RightView = doneButton;
            }
            else
            {
                // This is an existing row, so just a back button
                var backButton = new ToolBarButton(this.Context, SystemButtonType.Back, () => PopFromWorkspace(true));
                // Existing rows close by popping the view directly, without calling the view
                // model.
                toolBar.LeftView = backButton;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Both flags are read once while the table is built, so later changes to EntityState
            // or Job.CanUpdate do not rebuild the rows or re-enable inputs.
            var isAddRow = this.ViewModel.JobMiscCost.EntityState == EntityState.Added;
            var isEditable = this.ViewModel.JobMiscCost.Job.CanUpdate;
            var mainSection = new TableViewSection(this.Context);
            tableView.Sections.Add(mainSection);

            //Description
            var descriptionText = new ListLabelledEditText(this.Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                Orientation = Android.Widget.Orientation.Vertical,
                IsEnabled = isEditable
            };
            // The "Required" hint is only display text; this view does no validation.
            descriptionText.LegacyBindings.Add("Text", this.ViewModel, "JobMiscCost.Description");

            mainSection.Add(descriptionText);

            //Quantity
            var quantityText = new ListLabelledNumberEdit(this.Context, AppStrings.Quantity);
            quantityText.DecimalFormat = DecimalFormat.Quantity;
            // Quantity rejects negatives, while the unit cost and sell price below allow them.
            quantityText.AllowNegatives = false;
            quantityText.ClearWhenZero = false;
            quantityText.IsEnabled = isEditable;
            quantityText.LegacyBindings.Add("Value", this.ViewModel, "JobMiscCost.Quantity");

            mainSection.Add(quantityText);

            //Unit Cost
            if(isAddRow || AppContext.Current.StaffMember.Role.CanAccessReports)
            {

                // This pricing block runs for an added row or a role that can access reports. For
                // example, an existing row seen by a role without report access shows no cost,
                // price, profit, amount or tax rows. Inside the block, unit cost is hidden in
                // customer mode.
                if(!AppContext.Current.UserSettings.IsCustomerMode)
                {                   
                    var costText = new ListLabelledNumberEdit(this.Context, AppStrings.UnitCost);
                    costText.DecimalFormat = DecimalFormat.Price;
                    costText.AllowNegatives = true;
                    costText.ClearWhenZero = false;
                    costText.IsEnabled = isEditable;
                    costText.LegacyBindings.Add("Value", this.ViewModel, "JobMiscCost.Cost");

                    mainSection.Add(costText);
                }
                
                //Sell Price
                var sellPriceText = new ListLabelledNumberEdit(this.Context, AppStrings.SellPrice);
                sellPriceText.DecimalFormat = DecimalFormat.Price;
                sellPriceText.AllowNegatives = true;
                sellPriceText.ClearWhenZero = false;                  
                sellPriceText.IsEnabled = isEditable;
                sellPriceText.LegacyBindings.Add("Value", this.ViewModel, "JobMiscCost.UnitPrice");

                mainSection.Add(sellPriceText);

                // Gross profit is also hidden in customer mode, so that mode shows only sell
                // price, amount and tax rate in this block.
                if(!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    //gross profit
                    var grossProfitText = new ListLabelledTextView(this.Context, AppStrings.GrossProfit);
                    grossProfitText.IsEnabled = false;
                    // Disabled and one-way, so the value is display-only, formatted as currency.
                    grossProfitText.LegacyBindings.Add("Text", this.ViewModel, "JobMiscCost.GrossProfit", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());           

                    mainSection.Add(grossProfitText);
                }

                //Amount
                var amountText = new ListLabelledTextView(this.Context);
                // The label is bound to AmountLabelText on the view model instead of a fixed
                // string.
                amountText.LegacyBindings.Add("LabelText", this.ViewModel, "AmountLabelText");
                amountText.IsEnabled = false;
                amountText.LegacyBindings.Add("Text", this.ViewModel, "JobMiscCost.Amount", LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
                mainSection.Add(amountText);

                //Tax Rate
                var taxRate = new ListPickList(this.Context, AppStrings.TaxRate);
                // Choices come from the default domain context's active tax rates.
                taxRate.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
                taxRate.DisplayPath = "Description";
                // The rate is disabled when the job has no tax, even on an editable job:
                // isEditable true with HasNoTax true still gives a disabled picker.
                taxRate.IsEnabled = isEditable && !this.ViewModel.JobMiscCost.Job.HasNoTax;
                taxRate.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobMiscCost.TaxRate");

                mainSection.Add(taxRate);
            }

            //Job Task
            var jobTasks = new ListPickList(this.Context, AppStrings.JobTask);
            jobTasks.Hint = AppStrings.Optional;
            jobTasks.AllowUnselect = true;
            jobTasks.DisplayPath = "DisplayName";
            // Items come from the job's own task list. Visibility is bound to HasTasks, so the row
            // hides when the job has no tasks, and AllowUnselect lets the optional task be
            // cleared.
            jobTasks.LegacyBindings.Add("ItemsSource", this.ViewModel, "JobMiscCost.Job.JobTasks");
            jobTasks.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobMiscCost.JobTask");
            jobTasks.LegacyBindings.Add("IsVisible", this.ViewModel, "JobMiscCost.Job.HasTasks");
            jobTasks.IsEnabled = isEditable;
            mainSection.Add(jobTasks);

            //Cost Incurred Date
            var costIncurredDate = new ListDatePicker(this.Context, AppStrings.CostIncurredDate);
            costIncurredDate.IsEnabled = isEditable;
            costIncurredDate.LegacyBindings.Add("Value", this.ViewModel, "JobMiscCost.CostIncurredDate");
            costIncurredDate.Hint = AppStrings.Optional;

            mainSection.Add(costIncurredDate);

            // Invoice status is shown only for existing rows. Its binding source is the cost
            // entity captured now, not a path through the view model.
            if (this.ViewModel.JobMiscCost.EntityState != EntityState.Added)
            {
                //Invoiced
                var invoiced = new ListLabelledStatusTextView(this.Context, AppStrings.Invoiced);
                invoiced.LegacyBindings.Add("Text", this.ViewModel.JobMiscCost, "InvoicedText");
                invoiced.LegacyBindings.Add("StatusImage", this.ViewModel.JobMiscCost, "InvoicedStatus", LegacyBindingMode.OneWay, new InvoicedStatusToImageConverter(this.Context));                
                mainSection.Add(invoiced);
            }

            // Audit 
            var auditSection = new TableViewSection(this.Context, AppStrings.AuditInformation);
            // The audit section is added for both new and existing rows.
            tableView.Sections.Add(auditSection);

            var enteredBy = new ListLabelledTextView(this.Context,  AppStrings.EnteredBy);
            enteredBy.IsEnabled = false;
            enteredBy.LegacyBindings.Add("Text", this.ViewModel, "JobMiscCost.CreatedBy");
            auditSection.Add(enteredBy);

            var enteredOn = new ListLabelledTextView(this.Context, AppStrings.EnteredOn);
            enteredOn.IsEnabled = false;
            // The creation time is shown in full date-time format through a converter.
            enteredOn.LegacyBindings.Add("Text", this.ViewModel, "JobMiscCost.CreatedOn", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter( DateTimeFormat.FullDateTime ));
            auditSection.Add(enteredOn);

            // Only existing rows on an editable job get Delete; added rows are discarded through
            // Cancel/Remove instead.
            if(!isAddRow && isEditable)
            {
                var deleteSection = new TableViewSection(this.Context);
                tableView.Sections.Add(deleteSection);

                var deleteButton = new ListButton(this.Context, SystemButtonType.Delete, () => this.ViewModel.Delete())
                                    .SetAutomationIdForView("Delete");

                deleteSection.Add(deleteButton);
            }
        }
    }
}
