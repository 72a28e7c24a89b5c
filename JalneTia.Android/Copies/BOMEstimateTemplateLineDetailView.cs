/*
 * Builds the Android editing screens for an estimate template line and for the BOM component lines
 * under it, plus the row view used to list those components. Each detail view fills a toolbar and
 * a table of labelled fields, and binds each field by property name to the entity its view model
 * exposes, so values move through bindings rather than through handlers written here. Tapping a
 * component row in the line screen hands that entity to ViewModel.EditEstimateTemplateBOMLine, and
 * the row view rebuilds its bindings whenever the list gives it a different entity. Unit cost and
 * gross profit rows are added only when the user is not in customer mode.
 */
using Android.Content;
using Android.Views;
using System;
using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Detail screen for one estimate template line; its view model supplies the entity, the IsNew
    /// flag and the Cancel, Done, selection and add commands that the toolbar and fields call.
    /// </summary>
    public class BOMEstimateTemplateLineDetailView : ToolBarTableView<BOMEstimateTemplateLineDetailViewModel>
    {
        public BOMEstimateTemplateLineDetailView(MainActivity mainActivity, BOMEstimateTemplateLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateLine;
            // Both branches call ViewModel.Cancel and differ only in look: a Cancel button for a
            // new line, a grey Remove button for an existing one. IsNew is read once, when the
            // toolbar is built.
            toolBar.LeftView = ViewModel.IsNew
                ? (View)new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel())
                : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () => ViewModel.Cancel());
            toolBar.RightView = new ToolBarButton(Context, SystemButtonType.Done, ViewModel.Done);
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            // Section 1.1

            var bomTextView = new ListLabelledTextView(Context, AppStrings.BOM) { Hint = AppStrings.Required, RightItemAccessoryType = ListItemAccessoryType.Arrow, DisplayPath = nameof(BOMEntity.Description) };
            // Tapping the BOM row only asks the view model to pick a BOM; the text shown follows
            // the SelectedItem binding to EstimateTemplateLine.BOM, displayed through
            // BOMEntity.Description.
            bomTextView.ItemClick += (s, e) => ViewModel.SelectBOM();
            bomTextView.Bindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.BOM));
            section1.Add(bomTextView);

            var descriptionTextView = new ListLabelledEditText(Context, AppStrings.Description) { Hint = AppStrings.Required, Orientation = global::Android.Widget.Orientation.Vertical, IsMultiline = true, EntrySize = MultilineEntrySize.Xlarge };
            descriptionTextView.Bindings.Add("Text", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Description));
            section1.Add(descriptionTextView);

            // The group list is read from EstimateTemplateLine.EstimateTemplate while the table is
            // built, so the line must already belong to a template or this line throws a
            // NullReferenceException.
            var templateLinePickList = new ListPickList(Context, AppStrings.EstimateLineGroup) {
                DisplayPath = nameof(EstimateTemplateLineGroupEntity.DisplayName),
                Hint = AppStrings.None,
                IsEnabled = true,
                IsAddButtonVisible = true,
                ItemsSource = this.ViewModel.EstimateTemplateLine.EstimateTemplate.EstimateTemplateLineGroups
            };
            templateLinePickList.Bindings.Add("SelectedItem", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.EstimateTemplateLineGroup));
            // The picker is popped without animation before the view model is asked to add a
            // group, so that step begins with the picker already gone from the workspace.
            templateLinePickList.AddButtonClick += (s, e) => {
                templateLinePickList.PopFromWorkspace(animated: false);
                ViewModel.AddNewEstimateTemplateLineGroup();
            };
            section1.Add(templateLinePickList);

            // Section 1.2

            var quantityEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity) { DecimalFormat = DecimalFormat.Quantity, AllowNegatives = false, ClearWhenZero = false };
            quantityEdit.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Quantity));
            section1.Add(quantityEdit);

            // IsCustomerMode is checked only while building the table: in customer mode the unit
            // cost row is never created, and changing the setting later does not alter a screen
            // that is already built.
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                // Unit cost and unit sell price are display-only here (IsEnabled false) but still
                // bound to the line; the BOM component screen below is where these values are
                // editable.
                var unitCostEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false, IsEnabled = false };
                unitCostEdit.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.UnitCost));
                section1.Add(unitCostEdit);
            }
            var unitPriceEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false, IsEnabled = false };
            unitPriceEdit.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.UnitPrice));
            section1.Add(unitPriceEdit);

            // Discount rejects negatives, as quantity does, while both price fields accept them.
            var discountPercentageEdit = new ListLabelledPercentageEdit(Context, AppStrings.DiscountPercentage) { AllowNegatives = false, ClearWhenZero = false};
            discountPercentageEdit.Bindings.Add("Value", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.DiscountPercentage));
            section1.Add(discountPercentageEdit);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var grossProfitTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit) { IsEnabled = false };
                // Gross profit is shown read-only and formatted as currency by the converter; it
                // exists only outside customer mode.
                grossProfitTextView.Bindings.Add("Text", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.GrossProfit), BindingMode.OneWayToSource, converter: new CurrencyToStringTypeConverter());
                section1.Add(grossProfitTextView);
            }

            var amountTextView = new ListLabelledTextView(Context) { IsEnabled = false };
            // The label comes from the view model rather than a fixed string, so AmountLabelText
            // decides what the amount row is called.
            amountTextView.Bindings.Add("LabelText", ViewModel, nameof(ViewModel.AmountLabelText));
            amountTextView.Bindings.Add("Text", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.Amount), BindingMode.OneWayToSource, converter: new CurrencyToStringTypeConverter());
            section1.Add(amountTextView);

            // Second section lists the line's BOM components, bound to EstimateTemplateBOMLines;
            // every row is drawn with EstimateTemplateBOMLineListItemView.
            var subItemsSection = new TableViewListSection(Context, AppStrings.BOMComponents, true);
            subItemsSection.GetItemViewType += (s, e) => e.ViewType = typeof(EstimateTemplateBOMLineListItemView);
            // The click casts e.Item to EstimateTemplateBOMLineEntity, so the bound collection
            // must hold only that type or the cast throws InvalidCastException.
            subItemsSection.ItemClick += (s, e) => ViewModel.EditEstimateTemplateBOMLine((EstimateTemplateBOMLineEntity)e.Item);
            subItemsSection.Bindings.Add("ItemsSource", ViewModel.EstimateTemplateLine, nameof(EstimateTemplateLineEntity.EstimateTemplateBOMLines), BindingMode.OneWayToSource);
            tableView.Sections.Add(subItemsSection);
        }
        protected override void OnShow()
        {
            // SendScreenData runs before base.OnShow, on every show of this screen.
            ViewModel.SendScreenData ();
            base.OnShow ();
        }
    }
    /// <summary>
    /// Detail screen for a single BOM component under an estimate template line; unlike the line
    /// screen, quantity, unit cost and unit sell price are editable here.
    /// </summary>
    public class EstimateTemplateBOMLineDetailView : ToolBarTableView<EstimateTemplateBOMLineDetailViewModel>
    {
        public EstimateTemplateBOMLineDetailView(MainActivity mainActivity, EstimateTemplateBOMLineDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {

        }
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.EstimateBOMLine;
            // The only toolbar action is Back, which pops this view with animation; no Cancel or
            // Done is called on the view model from this screen, so the entity keeps whatever the
            // bindings wrote to it.
            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => this.PopFromWorkspace(true));
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section1 = new TableViewSection(Context);
            tableView.Sections.Add(section1);

            // Section 1.1

            var descriptionTextView = new ListLabelledEditText(Context, AppStrings.Description) { Orientation = global::Android.Widget.Orientation.Vertical, IsEnabled = true, IsMultiline = true, EntrySize = MultilineEntrySize.Xlarge };
            descriptionTextView.Bindings.Add("Text", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.Description));
            section1.Add(descriptionTextView);

            // Section 1.2

            var quantityEdit = new ListLabelledNumberEdit(Context, AppStrings.Quantity) { DecimalFormat = DecimalFormat.Quantity, AllowNegatives = false, ClearWhenZero = false, IsEnabled = true };
            quantityEdit.Bindings.Add("Value", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.Quantity));
            section1.Add(quantityEdit);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                // Unit cost is editable here but, as on the line screen, the row is built only
                // outside customer mode.
                var unitCostEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitCost) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false, IsEnabled = true };
                unitCostEdit.Bindings.Add("Value", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.UnitCost));
                section1.Add(unitCostEdit);
            }
            var unitPriceEdit = new ListLabelledNumberEdit(Context, AppStrings.UnitSellPrice) { DecimalFormat = DecimalFormat.Price, AllowNegatives = true, ClearWhenZero = false, IsEnabled = true };
            unitPriceEdit.Bindings.Add("Value", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.UnitPrice));
            section1.Add(unitPriceEdit);

            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                var grossProfitTextView = new ListLabelledTextView(Context, AppStrings.GrossProfit) { IsEnabled = false };
                grossProfitTextView.Bindings.Add("Text", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.GrossProfit), BindingMode.OneWayToSource, converter: new CurrencyToStringTypeConverter());
                section1.Add(grossProfitTextView);
            }

            var amountTextView = new ListLabelledTextView(Context) { IsEnabled = false };
            amountTextView.Bindings.Add("LabelText", ViewModel, nameof(ViewModel.AmountLabelText));
            amountTextView.Bindings.Add("Text", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.Amount), BindingMode.OneWayToSource, converter: new CurrencyToStringTypeConverter());
            section1.Add(amountTextView);

            // Tax rate is enabled only when the parent template's HasNoTax is false, read once at
            // build time, so it needs EstimateTemplate to be set. With IsTextBoundToSelectedItem
            // false, the picker's text comes from the line's TaxRateDescription binding below
            // instead of from the selected rate's Description.
            var taxRatePickList = new ListPickList(Context, AppStrings.TaxRate) { ItemsSource = MellatraDomainContext.Default.ActiveTaxRates, DisplayPath = nameof(TaxRateEntity.Description), IsEnabled = !ViewModel.EstimateTemplateBOMLine.EstimateTemplate.HasNoTax, IsTextBoundToSelectedItem = false };
            taxRatePickList.Bindings.Add("SelectedItem", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.TaxRate));
            taxRatePickList.Bindings.Add("Text", ViewModel.EstimateTemplateBOMLine, nameof(EstimateTemplateBOMLineEntity.TaxRateDescription));
            section1.Add(taxRatePickList);
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
    /// <summary>
    /// List row for one EstimateTemplateBOMLineEntity: title shows Description, detail shows
    /// QuantityAndPriceCaption, with an arrow accessory.
    /// </summary>
    public class EstimateTemplateBOMLineListItemView : ListMessageView
    {
        private EstimateTemplateBOMLineEntity _estimateTemplateBOMLine;
        public EstimateTemplateBOMLineEntity EstimateTemplateBOMLine
        {
            get { return _estimateTemplateBOMLine; }
            set
            {
                // Same instance: return early, so rebinding an unchanged row neither rebuilds
                // bindings nor raises PropertyChanged.
                if (ReferenceEquals(_estimateTemplateBOMLine, value))
                {
                    return;
                }
                _estimateTemplateBOMLine = value;

                // Clearing first drops the bindings to the previous entity, so a recycled row
                // stops following the line it showed before; a null value leaves the row with no
                // bindings at all.
                Bindings.Clear();
                if (null != value)
                {
                    Bindings.Add("TitleText", value, nameof(EstimateTemplateBOMLineEntity.Description), BindingMode.OneWayToSource);
                    Bindings.Add("DetailText", value, nameof(EstimateTemplateBOMLineEntity.QuantityAndPriceCaption), BindingMode.OneWayToSource);
                }

                this.RaisePropertyChanged(nameof(EstimateTemplateBOMLine));
            }
        }
        public EstimateTemplateBOMLineListItemView(Android.Content.Context context)
            : base(context)
        {
            this.Initialize();
        }

        public EstimateTemplateBOMLineListItemView(Android.Content.Context context, Android.Util.IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Initialize();
        }

        /// <summary>
        /// Constructor taking a JNI handle, used by the Xamarin.Android runtime when it wraps an
        /// existing Java view; like the other three it calls Initialize, so the arrow is set
        /// however the row is created.
        /// </summary>
        protected EstimateTemplateBOMLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public EstimateTemplateBOMLineListItemView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // The list section passes the row's item here; anything other than an
            // EstimateTemplateBOMLineEntity throws InvalidCastException.
            this.EstimateTemplateBOMLine = (EstimateTemplateBOMLineEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null clears this row's bindings before the base unbind runs.
            this.EstimateTemplateBOMLine = null;
            base.OnUnbind();
        }
    }
}
