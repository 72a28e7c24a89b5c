/*
 * Builds a toolbar screen where the user enters either a percentage or a fixed amount for an
 * invoice, above read-only quote figures supplied by the view model. InitializeToolBar and
 * InitializeContent assemble the UI, and each Create method builds one row and binds it to a view
 * model property, so values move through those bindings rather than through code here. The view
 * model's InvoiceType decides which entry row is built and whether the grouping checkbox section
 * appears. The entry row is kept in a field so OnShow can focus it. Back pops the screen, while
 * Next calls ViewModel.Done.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class EnterPartialAmountForInvoiceView : ToolBarContentView<EnterPartialAmountForInvoiceViewModel>
    {
        /// <summary>
        /// Holds whichever entry row CreateInvoiceCalculationSection built, so OnShow can focus it;
        /// it stays null if InvoiceType is neither Percentage nor FixAmount.
        /// </summary>
        private ListLabelledEditText _editableTextField;
        /// <summary>
        /// These three checkbox fields are set only when the options section is built, so for a
        /// fixed-amount invoice they remain null; the BOM one also needs ShouldShowBOMsOption.
        /// </summary>
        private ListLabelledCheckBox _groupEstimateLineItemsIntoASingleLine;
        private ListLabelledCheckBox _groupEstimateGroupsIntoASingleLine;
        private ListLabelledCheckBox _groupBOMsIntoASingleLine;
        public EnterPartialAmountForInvoiceView(MainActivity mainActivity, EnterPartialAmountForInvoiceViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = ViewModel.Caption;

            // Back only pops this screen and does not call the view model, the same as
            // OnDialogBackPressed below.
            var backButton = new ToolBarButton(Context, SystemButtonType.Back,
                () =>
                {
                    PopFromWorkspace(true);
                });

            toolBar.LeftView = backButton;

            List<ToolBarButton> rightButtons = new List<ToolBarButton>();

            // Next is the only toolbar action here that calls into the view model.
            var nextButton = new ToolBarButton(Context, SystemButtonType.Next,
                () =>
                {
                    ViewModel.Done();
                });

            rightButtons.Add(nextButton);

            toolBar.RightViews = rightButtons;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            // The table fills the width but wraps its height, while the vertical layout around it
            // fills the holder and carries the table background colour, so the space below the
            // last row shows that colour.
            var invoiceCreationTableView = new TableView(Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent) };
            LinearLayout layout = new LinearLayout(Context) { Orientation = Orientation.Vertical, LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
            layout.SetBackgroundColor(ColorHelper.TableViewBackgroundColor);

            // The calculation section is always added first; the grouping options follow only for
            // percentage invoices.
            invoiceCreationTableView.Sections.Add(CreateInvoiceCalculationSection(ViewModel.InvoiceType));
            if (ViewModel.InvoiceType == InvoiceType.Percentage)
            {
                invoiceCreationTableView.Sections.Add(CreateInvoiceCreationOptionsSection());
            }
            layout.AddView(invoiceCreationTableView);
            contentHolder.SetContentView(layout);
        }

        protected override void OnDialogBackPressed()
        {
            PopFromWorkspace(isAnimated: true);
        }

      
        protected override void OnShow()
        {
            // Focus goes to the percentage or amount row when the screen appears; the
            // null-conditional covers an InvoiceType that created no entry row.
            _editableTextField?.RequestFocus();
            base.OnShow();
        }

        private TableViewSection CreateInvoiceCreationOptionsSection()
        {
            var invoiceCreationOptionsSection = new TableViewSection(Context, JalneTia.AppStrings.InvoiceCreationOptions);
            invoiceCreationOptionsSection.Add(CreateGroupEstimateLineItemSwitch());
            invoiceCreationOptionsSection.Add(CreateGroupEstimateGroupsSwitch());

            // The BOM grouping row is added only when the view model reports the option; otherwise
            // _groupBOMsIntoASingleLine stays null.
            if (ViewModel.ShouldShowBOMsOption)
            {
                invoiceCreationOptionsSection.Add(CreateGroupBOMsSwitch());
            }
            return invoiceCreationOptionsSection;
        }

        private TableViewSection CreateInvoiceCalculationSection(InvoiceType invoiceType)
        {
            var invoiceCalculationsTableViewSection = new TableViewSection(Context);
            // Only Percentage and FixAmount produce an entry row; any other value falls through
            // with no editable field, and the four read-only rows below are added in every case.
            switch (invoiceType)
            {
                case InvoiceType.Percentage:
                    _editableTextField = CreateEditablePercentageControl();
                    invoiceCalculationsTableViewSection.Add(_editableTextField);
                    break;
                case InvoiceType.FixAmount:
                    _editableTextField = CreateEditableFixedAmountControl();
                    invoiceCalculationsTableViewSection.Add(_editableTextField);
                    break;
            }
            invoiceCalculationsTableViewSection.Add(CreateQuoteTotalControl());
            invoiceCalculationsTableViewSection.Add(CreateInvoicedControl());
            invoiceCalculationsTableViewSection.Add(CreateYetToInvoiceControl());
            invoiceCalculationsTableViewSection.Add(CreateTotalInvoiceControl());
            return invoiceCalculationsTableViewSection;
        }

        /// <summary>
        /// The total row is disabled and drawn with on-dark text colours over the Blueprint
        /// background, so it is styled unlike the number rows above it.
        /// </summary>
        private ListLabelledTextView GenerateTotalField(string title)
        {
            return new ListLabelledTextView(Context, title)
            {
                IsEnabled = false,
                LabelTextColor = ColorHelper.TextColorOnDark,
                TextColor = ColorHelper.TextColorOnDark,
                BackgroundColor = ColorHelper.Blueprint
            };
        }

        //edits
        private ListLabelledNumberEdit GenerateNumberEntryField(string title) => new ListLabelledNumberEdit(Context, title)
        {
            AllowNegatives = false,
            ClearWhenZero = false,
            RightItemAccessoryType = ListItemAccessoryType.Gone,
            DecimalFormat = new DecimalFormat(2)
        };

        /// <summary>
        /// Unlike the number entry field, no DecimalFormat is set here, so the percentage control
        /// keeps its own default formatting.
        /// </summary>
        private ListLabelledPercentageEdit GeneratePercentageEntryField(string title) => new ListLabelledPercentageEdit(Context, title)
        {
            AllowNegatives = false,
            ClearWhenZero = false,
            RightItemAccessoryType = ListItemAccessoryType.Gone
        };

        private ListLabelledEditText CreateEditableFixedAmountControl()
        {
            ListLabelledNumberEdit editableTextField = GenerateNumberEntryField(JalneTia.AppStrings.InvoiceAmount);
            editableTextField.HideKeyboardOnUnfocused = true;
            // Binds the numeric Value, not Text, to FixedAmountFromTotal; the read-only rows below
            // instead bind Text one way through a currency converter.
            editableTextField.LegacyBindings.Add("Value", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.FixedAmountFromTotal));
            return editableTextField;
        }
        private ListLabelledEditText CreateEditablePercentageControl()
        {
            ListLabelledPercentageEdit editableTextField = GeneratePercentageEntryField(JalneTia.AppStrings.PercentageOfQuoteTitle);
            editableTextField.HideKeyboardOnUnfocused = true;
            // Same Value binding as the fixed-amount row, targeting PercentageOfTotal instead.
            editableTextField.LegacyBindings.Add("Value", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.PercentageOfTotal));
            return editableTextField;
        }
        private ListLabelledEditText CreateQuoteTotalControl()
        {
            ListLabelledNumberEdit quoteTotalControl = GenerateNumberEntryField(JalneTia.AppStrings.QuoteTotal);
            // Reuses the number entry field for display only: disabling it stops editing, and the
            // one-way Text binding formats QuoteTotal as currency, the pattern repeated for
            // Invoiced and YetToBeInvoiced.
            quoteTotalControl.IsEnabled = false;
            quoteTotalControl.LegacyBindings.Add("Text", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.QuoteTotal), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            return quoteTotalControl;
        }
        private ListLabelledEditText CreateInvoicedControl()
        {
            ListLabelledNumberEdit InvoicedControl = GenerateNumberEntryField(JalneTia.AppStrings.Invoiced);
            InvoicedControl.IsEnabled = false;
            InvoicedControl.LegacyBindings.Add("Text", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.Invoiced), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            return InvoicedControl;
        }
        private ListLabelledEditText CreateYetToInvoiceControl()
        {
            ListLabelledNumberEdit YetToInvoiceControl = GenerateNumberEntryField(JalneTia.AppStrings.YetToBeInvoiced);
            YetToInvoiceControl.IsEnabled = false;
            YetToInvoiceControl.LegacyBindings.Add("Text", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.YetToBeInvoiced), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            return YetToInvoiceControl;
        }
        private ListLabelledTextView CreateTotalInvoiceControl()
        {
            ListLabelledTextView totalText = GenerateTotalField(JalneTia.AppStrings.InvoiceTotal);
            totalText.LegacyBindings.Add("Text", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.InvoiceTotal), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
            return totalText;
        }

        //checkboxes
        private ListLabelledCheckBox CreateGroupEstimateLineItemSwitch()
        {
            _groupEstimateLineItemsIntoASingleLine = new ListLabelledCheckBox(Context, JalneTia.AppStrings.GroupEstimateLineItemsIntoASingleLine)
            {
                IsLabelTextMultiline = true,
                DisabledBackgroundColor = ColorHelper.Aluminium
            };
            // IsChecked carries the user's choice while IsEnabled follows a separate view model
            // flag; when that flag is false the row shows DisabledBackgroundColor. The groups and
            // BOM rows use the same pair of bindings.
            _groupEstimateLineItemsIntoASingleLine.LegacyBindings.Add("IsChecked", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.GroupEstimateLineItemsIntoASingleLine));
            _groupEstimateLineItemsIntoASingleLine.LegacyBindings.Add("IsEnabled", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.GroupEstimateLineItemsEnabled));
            return _groupEstimateLineItemsIntoASingleLine;
        }

        private ListLabelledCheckBox CreateGroupEstimateGroupsSwitch()
        {
            _groupEstimateGroupsIntoASingleLine = new ListLabelledCheckBox(Context, JalneTia.AppStrings.GroupEstimateGroupsIntoASingleLine)
            {
                IsLabelTextMultiline = true,
                DisabledBackgroundColor = ColorHelper.Aluminium
            };
            _groupEstimateGroupsIntoASingleLine.LegacyBindings.Add("IsChecked", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.GroupEstimateGroupsIntoASingleLine));
            _groupEstimateGroupsIntoASingleLine.LegacyBindings.Add("IsEnabled", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.GroupEstimateGroupsEnabled));
            return _groupEstimateGroupsIntoASingleLine;
        }


        private ListLabelledCheckBox CreateGroupBOMsSwitch()
        {
            _groupBOMsIntoASingleLine = new ListLabelledCheckBox(Context, JalneTia.AppStrings.GroupBOMsIntoASingleLine) 
            { 
                IsLabelTextMultiline = true,
                DisabledBackgroundColor = ColorHelper.Aluminium
            };
            _groupBOMsIntoASingleLine.LegacyBindings.Add("IsChecked", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.GroupBOMsIntoASingleLine));
            _groupBOMsIntoASingleLine.LegacyBindings.Add("IsEnabled", ViewModel, nameof(EnterPartialAmountForInvoiceViewModel.GroupBOMsEnabled));
            return _groupBOMsIntoASingleLine;
        }
    }
}
