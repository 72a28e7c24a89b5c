/*
 * Builds the detail screen for one miscellaneous job cost. The toolbar and table rows are chosen
 * from the entity's state: whether it was just added, whether its job can be updated, the staff
 * role and customer mode. Each editable row is two-way bound to a path on the view model, so edits
 * write straight back into ViewModel.JobMiscCost. Saving, cancelling and deleting are left to the
 * view model's Done, CancelAdd and Delete.
 */
using System;

using Android.Content;
using Android.Widget;

namespace JalneTia
{
    public class JobMiscCostDetailView : ToolBarTableView<JobMiscCostDetailViewModel>
    {
        public JobMiscCostDetailView(MainActivity mainActivity, JobMiscCostDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobMiscCost;

            // An added entry gets a cancel-or-remove button and a Done button. Both left-button
            // variants call CancelAdd; ViewModel.IsNew only changes their style and label. A saved
            // entry gets just a Back button that pops the view.
            if (ViewModel.JobMiscCost.EntityState == EntityState.Added)
            {
                // Create the left button:
                ToolBarButton leftButton = ViewModel.IsNew ? new ToolBarButton(Context, SystemButtonType.Cancel, delegate 
                { 
                    ViewModel.CancelAdd(); 
                })
                :
                new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, delegate 
                { 
                    ViewModel.CancelAdd(); 
                });
                toolBar.LeftView = leftButton;

                // Create the right button:
                ToolBarButton rightButton = new ToolBarButton(Context, SystemButtonType.Done, delegate
                { 
                    ViewModel.Done(); 
                });
                toolBar.RightView = rightButton;
            }
            else
            {
                // Create the left button:
                ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Back, delegate
                {
                    PopFromWorkspace(true);
                });
                toolBar.LeftView = leftButton;
            }
        }

        /// <summary>
        /// Rows go into up to three sections. The document section holds the cost details, the
        /// audit section is always added, and a delete section appears only for saved entries the
        /// user can change.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            // Both flags are read once while the table is built. If the entity state or the job's
            // CanUpdate changes later, rows already created keep their enabled state.
            var isAdded = ViewModel.JobMiscCost.EntityState == EntityState.Added;
            var canUpdate = ViewModel.JobMiscCost.Job.CanUpdate;

            var documentSection = new TableViewSection(Context);
            tableView.Sections.Add(documentSection);

            var descriptionEdit = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                Orientation = Orientation.Vertical,
                IsEnabled = canUpdate
            };
            descriptionEdit.Bindings.Add("Text", ViewModel, "JobMiscCost.Description", BindingMode.TwoWay);
            documentSection.Add(descriptionEdit);

            // Quantity rejects negatives. ClearWhenZero is false, so a zero stays visible as 0
            // instead of an empty field.
            var quantityEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = canUpdate
            };
            quantityEdit.Bindings.Add("Value", ViewModel, "JobMiscCost.Quantity", BindingMode.TwoWay);
            documentSection.Add(quantityEdit);

            // Price rows appear for a new entry, or for a saved one when the role can access
            // reports. For example, a saved cost viewed by a role without report access shows no
            // cost, price, profit, amount or tax rows at all, whatever the customer mode. Inside
            // this block, customer mode hides only the cost and gross-profit rows.
            if (isAdded || AppContext.Current.StaffMember.Role.CanAccessReports)
            {
                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    // Unlike quantity, unit cost and sell price accept negative values.
                    var costEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                    {
                        DecimalFormat = DecimalFormat.Price,
                        AllowNegatives = true,
                        ClearWhenZero = false,
                        IsEnabled = canUpdate
                    };
                    costEdit.Bindings.Add("Value", ViewModel, "JobMiscCost.Cost", BindingMode.TwoWay);
                    documentSection.Add(costEdit);
                }

                var unitPriceEdit = new ListLabelledNumberEdit(Context, AppStrings.SellPrice)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false,
                    IsEnabled = canUpdate
                };
                unitPriceEdit.Bindings.Add("Value", ViewModel, "JobMiscCost.UnitPrice", BindingMode.TwoWay);
                documentSection.Add(unitPriceEdit);

                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    var grossProfitView = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                    {
                        IsEnabled = false
                    };
                    // Gross profit is a read-only, one-way display formatted as currency. It has
                    // no edit path back to the entity.
                    grossProfitView.Bindings.Add("Text", ViewModel, "JobMiscCost.GrossProfit", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                    documentSection.Add(grossProfitView);
                }

                var amountView = new ListLabelledTextView(Context);
                // The row's label text is itself bound to the view model's AmountLabelText, so the
                // caption can change while the screen is open.
                amountView.Bindings.Add("LabelText", ViewModel, "AmountLabelText", BindingMode.TwoWay);
                amountView.IsEnabled = false;
                amountView.Bindings.Add("Text", ViewModel, "JobMiscCost.Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                documentSection.Add(amountView);

                // The tax-rate picker lists the domain's active tax rates by Description. It is
                // disabled when the job is marked as having no tax, even if the job can be
                // updated.
                var taxRatePicker = new ListPickList(Context, AppStrings.TaxRate)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                    DisplayPath = "Description",
                    IsEnabled = canUpdate && !ViewModel.JobMiscCost.Job.HasNoTax
                };
                taxRatePicker.Bindings.Add("SelectedItem", ViewModel, "JobMiscCost.TaxRate", BindingMode.TwoWay);
                documentSection.Add(taxRatePicker);
            }

            // The job-task picker sits outside the price gate, so every user sees it. Its items
            // come from the entity's job tasks, it can be cleared back to no task, and its
            // visibility follows the job's HasTasks flag.
            var jobTaskPicker = new ListPickList(Context, AppStrings.JobTask)
            {
                Hint = AppStrings.Optional,
                AllowUnselect = true,
                DisplayPath = "DisplayName"
            };
            jobTaskPicker.Bindings.Add("ItemsSource", ViewModel, "JobMiscCost.Job.JobTasks", BindingMode.TwoWay);
            jobTaskPicker.Bindings.Add("SelectedItem", ViewModel, "JobMiscCost.JobTask", BindingMode.TwoWay);
            jobTaskPicker.Bindings.Add("IsVisible", ViewModel, "JobMiscCost.Job.HasTasks", BindingMode.TwoWay);
            jobTaskPicker.IsEnabled = canUpdate;
            documentSection.Add(jobTaskPicker);

            // Like the other editable rows, the date is gated on canUpdate.
            var costIncurredDateValue = new ListDatePicker(Context, AppStrings.CostIncurredDate);
            costIncurredDateValue.IsEnabled = canUpdate;
            costIncurredDateValue.Bindings.Add("Value", ViewModel, "JobMiscCost.CostIncurredDate", BindingMode.TwoWay);
            costIncurredDateValue.Hint = AppStrings.Optional;
            documentSection.Add(costIncurredDateValue);

            // Invoiced status is shown only for saved entries. Its bindings use the entity object
            // held at this moment as their source, not a path through ViewModel.
            if (ViewModel.JobMiscCost.EntityState != EntityState.Added)
            {
                var invoicedStatus = new ListLabelledStatusTextView(Context, AppStrings.Invoiced);
                invoicedStatus.Bindings.Add("Text", ViewModel.JobMiscCost, "InvoicedText", BindingMode.TwoWay);
                invoicedStatus.Bindings.Add("StatusImage", ViewModel.JobMiscCost, "InvoicedStatus", BindingMode.OneWay, new InvoicedStatusToImageConverter(Context));

                documentSection.Add(invoicedStatus);
            }

            var entrySection = new TableViewSection(Context, AppStrings.AuditInformation);
            tableView.Sections.Add(entrySection);

            var enteredByView = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false
            };
            enteredByView.Bindings.Add("Text", ViewModel, "JobMiscCost.CreatedBy", BindingMode.TwoWay);
            entrySection.Add(enteredByView);

            var enteredOnDateView = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };
            // CreatedOn is shown one way as a short date and time. CreatedBy above is shown as
            // plain text in a disabled row.
            enteredOnDateView.Bindings.Add("Text", ViewModel, "JobMiscCost.CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateAndTime));
            entrySection.Add(enteredOnDateView);

            // Deleting is offered only for an entry that already exists and whose job can be
            // updated.
            if (!isAdded && canUpdate)
            {
                var deleteSection = new TableViewSection(Context);
                tableView.Sections.Add(deleteSection);

                var deleteButton = new ListButton(Context, SystemButtonType.Delete, delegate
                {
                    ViewModel.Delete();
                });
                deleteSection.Add(deleteButton);
            }
        }

        protected override void OnShow()
        {
            // Screen data is sent before the base show logic runs.
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
