/*
 * Builds the screen for viewing and editing one job product: a toolbar whose buttons depend on the
 * product's entity state, and a table whose rows bind to paths under the view model's JobProduct.
 * The toolbar and the table both branch on whether JobProduct is in the Added state. Editable rows
 * are enabled from the job's CanUpdate, read once when the table is built. Pricing rows need the
 * current staff member's role to allow report access, and cost and gross profit are also hidden in
 * customer mode. Display-only rows use one-way bindings with converters to turn currency and dates
 * into text.
 */
using System;
using Android.Views.InputMethods;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class JobProductDetailView : ToolBarTableView<JobProductDetailViewModel>
    {
        public JobProductDetailView(MainActivity mainActivity, JobProductDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobProduct;

            // A product in the Added state gets a cancel-style button on the left and Done on the
            // right. Any other state gets only a Back button, which pops this view from the
            // workspace.
            if (this.ViewModel.JobProduct.EntityState == EntityState.Added)
            {
                ToolBarButton saveItem;
                ToolBarButton cancelItem;

                // IsNew only picks the look of the left button, either a standard Cancel or a grey
                // button labelled Remove. Both buttons call CancelAdd.
                if (this.ViewModel.IsNew)
                {
                    cancelItem = new ToolBarButton(this.Context, SystemButtonType.Cancel, () =>
                    {
                        this.ViewModel.CancelAdd();
                    });
                }
                else
                {
                    cancelItem = new ToolBarButton(this.Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () =>
                    {
                        this.ViewModel.CancelAdd();
                    });
                }

                toolBar.LeftView = cancelItem;

                // return to views
                saveItem = new ToolBarButton(this.Context, SystemButtonType.Done, () =>
                {
                    this.ViewModel.Done();
                });
                toolBar.RightView = saveItem;
            }
            else
            {
                var backItem = new ToolBarButton(this.Context, SystemButtonType.Back, () =>
                {
                    // return to views
                    this.PopFromWorkspace(true);
                });
                toolBar.LeftView = backItem;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Both flags are read once here. The rows below assign IsEnabled from canUpdate rather
            // than binding it, so a later change to the job's CanUpdate does not enable or disable
            // them until the table is rebuilt.
            var isNew = this.ViewModel.JobProduct.EntityState == EntityState.Added;
            var canUpdate = this.ViewModel.JobProduct.Job.CanUpdate;

            // table sections and items
            var section = new TableViewSection(this.Context);
            tableView.Sections.Add(section);

            var productItem = new ListLabelledTextView(this.Context, AppStrings.Product);
            productItem.Hint = AppStrings.Required;
            productItem.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            // The product is picked through the view model's SelectProduct rather than typed in.
            // The selected entity is shown by its ProductCode through DisplayPath.
            productItem.ItemClick += (s, e) =>
            {
                this.ViewModel.SelectProduct();
            };
            productItem.IsEnabled = canUpdate;
            productItem.DisplayPath = "ProductCode";
            productItem.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobProduct.Product");
            section.Add(productItem);


            var descriptionItem = new ListLabelledEditText(this.Context, AppStrings.Description);
            descriptionItem.IsMultiline = true;
            descriptionItem.EntrySize = MultilineEntrySize.Large;
            descriptionItem.Orientation = Android.Widget.Orientation.Vertical;
            descriptionItem.IsEnabled = canUpdate;
            descriptionItem.LegacyBindings.Add("Text", this.ViewModel, "JobProduct.Description");
            section.Add(descriptionItem);

            var quantityItem = new ListLabelledNumberEdit(this.Context, AppStrings.Quantity);
            quantityItem.DecimalFormat = DecimalFormat.Quantity;
            // Quantity cannot go negative, while the unit cost and sell price rows below allow
            // negative values.
            quantityItem.AllowNegatives = false;
            quantityItem.ClearWhenZero = false;
            quantityItem.IsEnabled = canUpdate;
            quantityItem.LegacyBindings.Add("Value", this.ViewModel, "JobProduct.Quantity");
            section.Add(quantityItem);

            // With report access and customer mode on, only the sell price and amount rows appear.
            // Without report access, none of the four pricing rows appear.
            if (AppContext.Current.StaffMember.Role.CanAccessReports)
            {
                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    var unitCostItem = new ListLabelledNumberEdit(this.Context, AppStrings.UnitCost);
                    unitCostItem.DecimalFormat = DecimalFormat.Price;
                    unitCostItem.AllowNegatives = true;
                    unitCostItem.ClearWhenZero = false;
                    unitCostItem.IsEnabled = canUpdate;
                    unitCostItem.LegacyBindings.Add("Value", this.ViewModel, "JobProduct.ProductUnitCost");
                    section.Add(unitCostItem);
                }

                var unitSellPriceItem = new ListLabelledNumberEdit(this.Context, AppStrings.UnitSellPrice);
                unitSellPriceItem.DecimalFormat = DecimalFormat.Price;
                unitSellPriceItem.AllowNegatives = true;
                unitSellPriceItem.ClearWhenZero = false;
                unitSellPriceItem.IsEnabled = canUpdate;
                unitSellPriceItem.LegacyBindings.Add("Value", this.ViewModel, "JobProduct.UnitPrice");
                section.Add(unitSellPriceItem);

                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    var grossProfitItem = new ListLabelledTextView(this.Context, AppStrings.GrossProfit);
                    grossProfitItem.IsEnabled = false;
                    // Gross profit is derived, so it is bound one-way and formatted as currency
                    // for display only.
                    grossProfitItem.LegacyBindings.Add("Text", this.ViewModel, "JobProduct.GrossProfit", mode: LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                    section.Add(grossProfitItem);
                }

                var amountItem = new ListLabelledTextView(this.Context);
                // The caption is bound to the view model's AmountLabelText instead of a fixed
                // string, so the label can change while the view is open.
                amountItem.LegacyBindings.Add("LabelText", this.ViewModel, "AmountLabelText");
                amountItem.IsEnabled = false;
                amountItem.LegacyBindings.Add("Text", this.ViewModel, "JobProduct.Amount", mode: LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                section.Add(amountItem);
            }

            var taskItem = new ListPickList(this.Context, AppStrings.JobTask);
            taskItem.Hint = AppStrings.Optional;
            taskItem.AllowUnselect = true;
            taskItem.DisplayPath = "DisplayName";
            // The task choices come from the job's own task list. The picker can be cleared back
            // to no task, and its visibility follows the job's HasTasks.
            taskItem.LegacyBindings.Add("ItemsSource", this.ViewModel, "JobProduct.Job.JobTasks");
            taskItem.LegacyBindings.Add("SelectedItem", this.ViewModel, "JobProduct.JobTask");
            taskItem.LegacyBindings.Add("IsVisible", this.ViewModel, "JobProduct.Job.HasTasks");
            // The cost date picker below is gated on canUpdate, like the other editable
            // fields.
            taskItem.IsEnabled = canUpdate;
            section.Add(taskItem);

            var costIncurredDateItem = new ListDatePicker(this.Context, AppStrings.CostIncurredDate);
            costIncurredDateItem.IsEnabled = canUpdate;
            costIncurredDateItem.LegacyBindings.Add("Value", this.ViewModel, "JobProduct.CostIncurredDate");
            costIncurredDateItem.Hint = AppStrings.Optional;
            section.Add(costIncurredDateItem);

            // The invoiced row appears only for products that are not in the Added state. Its
            // bindings use the JobProduct instance present at build time as their source, not a
            // path through the view model.
            if (this.ViewModel.JobProduct.EntityState != EntityState.Added)
            {
                var invoicedItem = new ListLabelledStatusTextView(this.Context, AppStrings.Invoiced);
                invoicedItem.LegacyBindings.Add("Text", this.ViewModel.JobProduct, "InvoicedText");
                invoicedItem.LegacyBindings.Add("StatusImage", this.ViewModel.JobProduct, "InvoicedStatus", mode: LegacyBindingMode.OneWay, converter: new InvoicedStatusToImageConverter(this.Context));
                section.Add(invoicedItem);
            }
            
            var auditSection = new TableViewSection(this.Context, AppStrings.AuditInformation);
            tableView.Sections.Add(auditSection);

            var createdByItem = new ListLabelledTextView(this.Context, AppStrings.EnteredBy);
            createdByItem.Enabled = false; // Visually this now looks disabled. But stops event so can contiue to reference the changed event. 
            createdByItem.LegacyBindings.Add("Text", this.ViewModel, "JobProduct.CreatedBy");
            auditSection.Add(createdByItem);

            var createdOnItem = new ListLabelledTextView(this.Context, AppStrings.EnteredOn);
            createdOnItem.Enabled = false;
            createdOnItem.LegacyBindings.Add("Text", this.ViewModel, "JobProduct.CreatedOn", mode: LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.DateWithTime));
            auditSection.Add(createdOnItem);

            // Delete gets its own section and appears only for a product that is not in the Added
            // state, on a job that allowed updates when the table was built.
            if(!isNew && canUpdate)
            {
                var removeSection = new TableViewSection(this.Context);
                tableView.Sections.Add(removeSection);

                var removeItem = new ListButton(this.Context, SystemButtonType.Delete, () =>
                {
                    this.ViewModel.Delete();
                });
                removeSection.Add(removeItem);
            }
        }
    }
}
