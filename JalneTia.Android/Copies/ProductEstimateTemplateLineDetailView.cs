/*
 * Builds the edit form for one product line of an estimate template, binding every control to
 * ViewModel.EstimateTemplateLine or its EstimateTemplate. Unlike the job template forms, it has no
 * report-access check: only customer mode changes the rows, hiding unit cost and gross profit. The
 * line group picker can start creating a new group. The tax picker's enabled state follows the
 * template's HasNoTax through an inverted binding. Done calls ViewModel.Done, and the left button
 * depends on IsNew.
 */
namespace JalneTia
{
    public class ProductEstimateTemplateLineDetailView : ToolBarTableView<ProductEstimateTemplateLineDetailViewModel>
    {
        public ProductEstimateTemplateLineDetailView(MainActivity mainActivity, ProductEstimateTemplateLineDetailViewModel viewModel) :
            base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;

            // Both branches call ViewModel.Cancel. IsNew, read once at build time, only chooses
            // between the Cancel style and a grey button labelled Remove.
            toolBar.LeftView = ViewModel.IsNew ?
                new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel) :
                new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, ViewModel.Cancel);

            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // All rows go into a single section and are displayed in the order they are added.
            TableViewSection section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            ListLabelledTextView product = new ListLabelledTextView(Context, AppStrings.Product)
            {
                Hint = AppStrings.Required,
                RightItemAccessoryType = JalneTia.ListItemAccessoryType.Arrow,
                DisplayPath = "ProductCode",
            };
            // Tapping opens product selection through the view model. The row shows the bound
            // Product by its ProductCode.
            product.ItemClick += (s, e) => ViewModel.SelectProduct();
            product.Bindings.Add(nameof(product.SelectedItem), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.Product));
            section1.Add(product);

            ListLabelledEditText description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                Hint = AppStrings.Required,
                Orientation = Android.Widget.Orientation.Vertical,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.TwoLines
            };
            description.Bindings.Add(nameof(description.Text), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.Description));            
            section1.Add(description);

            //EstimateTemplateLineGroup
            ListPickList estimateTemplateLineGroup = new ListPickList(Context, AppStrings.EstimateLineGroup)
            {
                DisplayPath = nameof(EstimateTemplateLineGroupEntity.DisplayName),
                ItemsSource = ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups,
                Hint = AppStrings.None,
                IsAddButtonVisible = true,
                IsEnabled = true
            };
            // The choices are the parent template's EstimateTemplateLineGroups, assigned once as
            // ItemsSource above. The selection is bound to the line's EstimateTemplateLineGroup.
            estimateTemplateLineGroup.Bindings.Add(nameof(estimateTemplateLineGroup.SelectedItem), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.EstimateTemplateLineGroup));
            // The picker's own page is popped before AddNewEstimateTemplateLineGroup runs.
            estimateTemplateLineGroup.AddButtonClick += (s, e) =>
            {
                estimateTemplateLineGroup.PopFromWorkspace();
                ViewModel.AddNewEstimateTemplateLineGroup();
            };
            section1.Add(estimateTemplateLineGroup);

            // Quantity and the discount percentage below refuse negatives, while unit cost and
            // unit sell price accept them.
            ListLabelledNumberEdit quantity = new ListLabelledNumberEdit(Context, AppStrings.Quantity)
            {
                DecimalFormat = DecimalFormat.Quantity,
                AllowNegatives = false,
                ClearWhenZero = false
            };
            quantity.Bindings.Add(nameof(quantity.Value), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.Quantity));
            section1.Add(quantity);

            // Customer mode hides unit cost here and gross profit below. Sell price, discount,
            // amount and tax stay visible either way.
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                ListLabelledNumberEdit unitCost = new ListLabelledNumberEdit(Context, AppStrings.UnitCost)
                {
                    DecimalFormat = DecimalFormat.Price,
                    AllowNegatives = true,
                    ClearWhenZero = false
                };
                unitCost.Bindings.Add(nameof(unitCost.Value), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.UnitCost));
                section1.Add(unitCost);
            }

            ListLabelledNumberEdit unitPrice = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice)
            {
                DecimalFormat = DecimalFormat.Price,
                AllowNegatives = true,
                ClearWhenZero = false
            };
            unitPrice.Bindings.Add(nameof(unitPrice.Value), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.UnitPrice));
            section1.Add(unitPrice);

            ListLabelledPercentageEdit discountPercentage = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage)
            {
                AllowNegatives = false,
                ClearWhenZero = false
            };
            discountPercentage.Bindings.Add(nameof(discountPercentage.Value), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.DiscountPercentage));
            section1.Add(discountPercentage);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                ListLabelledTextView grossProfit = new ListLabelledTextView(Context, AppStrings.GrossProfit)
                {
                    IsEnabled = false,          
                };
                // Gross profit is one-way, currency-formatted and read-only, like the amount row.
                grossProfit.Bindings.Add(nameof(grossProfit.Text), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.GrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
                section1.Add(grossProfit);
            }

            ListLabelledTextView amount = new ListLabelledTextView(Context)
            {
                IsEnabled = false,
            };
            // The amount label comes from the view model's AmountLabelText, while the value is the
            // line's Amount shown through the currency converter.
            amount.Bindings.Add(nameof(amount.LabelText), ViewModel, nameof(ProductEstimateTemplateLineDetailViewModel.AmountLabelText));
            amount.Bindings.Add(nameof(amount.Text), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.Amount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
            section1.Add(amount);

            //TaxRate
            ListPickList taxRate = new ListPickList(Context, AppStrings.TaxRate)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveTaxRates,
                DisplayPath = nameof(TaxRateEntity.Description),
            };
            taxRate.Bindings.Add(nameof(taxRate.SelectedItem), ViewModel.EstimateTemplateLine, nameof(ProductEstimateTemplateLineEntity.TaxRate));
            // InvertedBooleanConverter turns HasNoTax into IsEnabled: HasNoTax true disables the
            // picker and false enables it. This uses a one-way binding, whereas the job template
            // forms read HasNoTax only once.
            taxRate.Bindings.Add(nameof(taxRate.IsEnabled), ViewModel.EstimateTemplateLine.EstimateTemplate, nameof(EstimateTemplateEntity.HasNoTax),BindingMode.OneWay,new InvertedBooleanConverter());
            section1.Add(taxRate);
        }

        public TableView tableView { get; set; }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            
            // Screen data is sent before the base OnShow runs.
            base.OnShow();
        }
    }
}
