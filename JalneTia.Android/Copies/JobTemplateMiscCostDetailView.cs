/*
 * Builds the edit form for one miscellaneous cost on a job template. Each control is bound to a
 * property of ViewModel.JobTemplateMiscCost, or of its JobTemplate for the task list. Which
 * pricing rows exist depends on the staff member's role and on customer mode, both read once when
 * the table is built, and rows appear in the order they are added. A new cost gets a Cancel button
 * wired to CancelAdd and no Delete row; an existing one gets a Back button and a Delete row. Done
 * is always on the right and calls ViewModel.Done.
 */
using System;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class JobTemplateMiscCostDetailView : ToolBarTableView<JobTemplateMiscCostDetailViewModel>
    {
        #region Constructor
        public JobTemplateMiscCostDetailView(MainActivity mainActivity, JobTemplateMiscCostDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
        #endregion

        #region Base Overrides

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobMiscCost;

            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);

            // The left button is chosen once from EntityState when the toolbar is built. Back pops
            // this page with true, while a new cost goes through CancelAdd.
            toolBar.LeftView = ViewModel.JobTemplateMiscCost.EntityState == EntityState.New ?
                new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd) :
                new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
        }        

        protected override void InitializeTableView(TableView tableView)
        {
            TableViewSection section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.ThreeLines,
                Orientation = Orientation.Vertical,
                IsEnabled = true
            };
            description.Bindings.Add(nameof(description.Text), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.Description));
            section.Add(description);

            // Quantity refuses negatives, but the unit cost and sell price fields below allow
            // them.
            ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true
            };
            quantity.Bindings.Add(nameof(quantity.Value), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.Quantity));
            section.Add(quantity);

            // Pricing rows appear only for roles that can access reports. With access, customer
            // mode hides unit cost and gross profit, leaving sell price, amount and tax rate.
            // Without access, only description, quantity, job task and the entered by/on rows
            // remain.
            if (AppContext.Current.StaffMember.Role.CanAccessReports)
            {
                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    ListLabelledNumberEdit cost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                    {
                        DecimalFormat = DecimalFormat.Price,
                        AllowNegatives = true,
                        ClearWhenZero = false,
                        IsEnabled = true
                    };
                    cost.Bindings.Add(nameof(cost.Value), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.Cost));
                    section.Add(cost);
                }

                ListLabelledNumberEdit unitPrice = new ListLabelledNumberEdit(Context, AppStrings.SellPrice)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false,
                    IsEnabled = true
                };
                unitPrice.Bindings.Add(nameof(unitPrice.Value), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.UnitPrice));
                section.Add(unitPrice);

                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    ListLabelledTextView grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                    {
                        IsEnabled = false,
                    };
                    // Gross profit is one-way and is shown through the currency converter, so it
                    // can't be edited here.
                    grossProfit.Bindings.Add(nameof(grossProfit.Text), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.GrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
                    section.Add(grossProfit);
                }

                ListLabelledTextView amount = new ListLabelledTextView(Context)
                {
                    IsEnabled = false,
                };
                // The label is bound to the view model's AmountLabelText, so unlike the fixed
                // labels it can change while the page is open.
                amount.Bindings.Add(nameof(amount.LabelText), ViewModel, nameof(JobTemplateMiscCostDetailViewModel.AmountLabelText));
                amount.Bindings.Add(nameof(amount.Text), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
                section.Add(amount);

                // IsEnabled is computed once from the template's HasNoTax when the form is built,
                // not bound. A later change to HasNoTax does not re-enable or disable the picker.
                ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                    DisplayPath = nameof(TaxRateEntity.Description),
                    IsEnabled = !ViewModel.JobTemplateMiscCost.JobTemplate.HasNoTax
                };
                taxRate.Bindings.Add(nameof(taxRate.SelectedItem), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.TaxRate));
                section.Add(taxRate);
            }

            ListPickList jobTask = new ListPickList(Context, AppStrings.JobTask)
            {
                Hint = AppStrings.Optional,
                AllowUnselect = true,
                DisplayPath = nameof(TaskEntity.DisplayName),
                IsEnabled = true
            };
            // The choices come from the template's own tasks, and the row is shown only while the
            // template's HasTasks is true. AllowUnselect lets the optional task be cleared.
            jobTask.Bindings.Add(nameof(jobTask.ItemsSource), ViewModel.JobTemplateMiscCost.JobTemplate, nameof(JobTemplateEntity.JobTemplateTasks));
            jobTask.Bindings.Add(nameof(jobTask.SelectedItem), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.JobTemplateTask));
            jobTask.Bindings.Add(nameof(jobTask.IsVisible), ViewModel.JobTemplateMiscCost.JobTemplate, nameof(JobTemplateEntity.HasTasks));
            section.Add(jobTask);

            // Read-only audit rows: who created the cost and, in the next row, when, formatted as
            // date and time.
            ListLabelledTextView enteredBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false
            };
            enteredBy.Bindings.Add(nameof(enteredBy.Text), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.CreatedBy));
            section.Add(enteredBy);

            ListLabelledTextView enteredOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };
            enteredOn.Bindings.Add(nameof(enteredOn.Text), ViewModel.JobTemplateMiscCost, nameof(JobTemplateMiscCostEntity.CreatedOn), BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DateAndTime));
            section.Add(enteredOn);

            // Delete is offered only for a cost that already exists, matching the Back/Cancel
            // choice in the toolbar.
            if (ViewModel.JobTemplateMiscCost.EntityState != EntityState.New)
            {
                section.Add(new ListButton(Context, SystemButtonType.Delete, ViewModel.Delete));
            }
        }

        protected override void OnShow()
        {
            // Screen data is sent before the base OnShow runs.
            ViewModel.SendScreenData();
            
            base.OnShow();
        }
        #endregion
    }
}
