/*
 * Builds the edit form for one product line on a job template, binding its controls to
 * ViewModel.JobTemplateProduct and to that line's JobTemplate. The product row is a text view
 * showing the bound Product by its ProductCode; tapping it opens product selection through
 * ViewModel.SelectProduct. Pricing rows depend on report access and customer mode. Unlike the misc
 * cost form, this form has no tax rate row. A new line gets Cancel and no Delete row; an existing
 * line gets Back and a Delete row.
 */
using System;
using Android.Widget;

namespace JalneTia
{
    public class JobTemplateProductDetailView : ToolBarTableView<JobTemplateProductDetailViewModel>
    {
        #region Constructor
        public JobTemplateProductDetailView(MainActivity mainActivity, JobTemplateProductDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
        #endregion

        #region Override
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.JobProduct;

            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);

            // The left button is decided once from EntityState. A new line offers Cancel, which
            // calls CancelAdd; a saved line offers Back, which pops this page with true.
            toolBar.LeftView = ViewModel.JobTemplateProduct.EntityState == EntityState.New ?
                new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelAdd) :
                new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));
        }        
        
        protected override void InitializeTableView(TableView tableView)
        {
            TableViewSection section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            ListLabelledTextView product = new ListLabelledTextView(Context, AppStrings.Product)
            {
                Hint = AppStrings.Required,
                RightItemAccessoryType = ListItemAccessoryType.Arrow,
                DisplayPath = nameof(ProductEntity.ProductCode),
                IsEnabled = true
            };
            // Tapping the row does not edit it in place; it hands off to ViewModel.SelectProduct.
            product.ItemClick += (s, e) => ViewModel.SelectProduct();
            product.Bindings.Add(nameof(product.SelectedItem), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.Product));
            section.Add(product);

            ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.ThreeLines,
                Orientation = global::Android.Widget.Orientation.Vertical,
                IsEnabled = true
            };
            description.Bindings.Add(nameof(description.Text), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.Description));
            section.Add(description);

            // Quantity refuses negatives, while unit cost and unit sell price below accept them.
            ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false,
                IsEnabled = true
            };
            quantity.Bindings.Add(nameof(quantity.Value), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.Quantity));
            section.Add(quantity);

            // With report access in customer mode, the form shows sell price and amount only. With
            // report access otherwise, unit cost and gross profit are added. Without report
            // access, all four pricing rows are dropped.
            if (AppContext.Current.StaffMember.Role.CanAccessReports)
            {
                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    ListLabelledNumberEdit unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                    {
                        DecimalFormat = DecimalFormat.Price,
                        AllowNegatives = true,
                        ClearWhenZero = false,
                        IsEnabled = true
                    };
                    // Unit cost is bound to ProductUnitCost, not to a UnitCost property as on
                    // estimate lines.
                    unitCost.Bindings.Add(nameof(unitCost.Value), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.ProductUnitCost));
                    section.Add(unitCost);
                }

                ListLabelledNumberEdit unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false,
                    IsEnabled = true
                };
                unitPrice.Bindings.Add(nameof(unitPrice.Value), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.UnitPrice));
                section.Add(unitPrice);

                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    ListLabelledTextView grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                    {
                        IsEnabled = false,
                    };
                    // Gross profit and amount are one-way and are shown through the currency
                    // converter.
                    grossProfit.Bindings.Add(nameof(grossProfit.Text), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.GrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
                    section.Add(grossProfit);
                }

                ListLabelledTextView amount = new ListLabelledTextView(Context)
                {
                    IsEnabled = false,
                };
                // The label text follows the view model's AmountLabelText rather than a fixed
                // string.
                amount.Bindings.Add(nameof(amount.LabelText), ViewModel, nameof(JobTemplateProductDetailViewModel.AmountLabelText));
                amount.Bindings.Add(nameof(amount.Text), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
                section.Add(amount);
            }

            ListPickList jobTask = new ListPickList(Context, AppStrings.JobTask)
            {
                Hint = AppStrings.Optional,
                AllowUnselect = true,
                DisplayPath = nameof(TaskEntity.DisplayName),
                IsEnabled = true
            };
            // The task choices are the template's JobTemplateTasks. The row is hidden unless
            // HasTasks is true, and AllowUnselect lets the optional task be cleared.
            jobTask.Bindings.Add(nameof(jobTask.ItemsSource), ViewModel.JobTemplateProduct.JobTemplate, nameof(JobTemplateEntity.JobTemplateTasks));
            jobTask.Bindings.Add(nameof(jobTask.SelectedItem), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.JobTemplateTask));
            jobTask.Bindings.Add(nameof(jobTask.IsVisible), ViewModel.JobTemplateProduct.JobTemplate, nameof(JobTemplateEntity.HasTasks));
            section.Add(jobTask);

            // Read-only audit rows for the creator and the creation time; the time is formatted as
            // date and time.
            ListLabelledTextView enteredBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false
            };
            enteredBy.Bindings.Add(nameof(enteredBy.Text), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.CreatedBy));
            section.Add(enteredBy);

            ListLabelledTextView enteredOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };
            enteredOn.Bindings.Add(nameof(enteredOn.Text), ViewModel.JobTemplateProduct, nameof(JobTemplateProductEntity.CreatedOn), BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DateAndTime));
            section.Add(enteredOn);

            // A Delete row is added only for lines that already exist.
            if (ViewModel.JobTemplateProduct.EntityState != EntityState.New)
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
