/*
 * Drives a screen where the user chooses how much of an estimate to invoice (a percentage, a fixed
 * amount or the remaining balance) and how its lines are grouped on the new invoice. PresentView
 * must be called first. It stores the estimate and callback, works out the remaining amount and
 * the starting InvoiceTotal, sets the grouping defaults and shows the view. Editing
 * PercentageOfTotal or FixedAmountFromTotal recomputes InvoiceTotal at once. Done checks the
 * amount field for the chosen type, asks for confirmation when InvoiceTotal exceeds what is left
 * to invoice, and passes a NewInvoiceForEstimatesParams to the callback.
 */
using System.Linq;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
    public class EnterPartialAmountForInvoiceViewModel : ViewModel
    {
        // dependecies
        private readonly IFeatureAccessService _featureAccessService;
        
        // members
        System.Action<bool, object> _callback;
        EstimateEntity _estimateEntity;
        /// <summary>
        /// True when the estimate has more than one tax total. It locks every grouping option off,
        /// both in SetDefaultConfigurationBasedOnType and in OnGroupEstimateLineItemsEnabled.
        /// </summary>
        bool _estimateHasMultipleTaxRates;
        
        // properties
        public string Caption { get; set; }

        InvoiceType _invoiceType;
        /// <summary>
        /// Read-only. Only PresentView sets it, and it copies the same value onto the estimate's
        /// InvoiceTypeId.
        /// </summary>
        public InvoiceType InvoiceType
        {
            get => _invoiceType;
        }

        decimal _percentageOfTotal;
        [ValueRequired]
        [Percentage(0, 100)]
        [Description(typeof(AppStrings), nameof(AppStrings.PercentageOfQuote))]
        public decimal PercentageOfTotal
        {
            get => _percentageOfTotal;
            set
            {
                // InvoiceTotal is recomputed from the incoming value before the field is stored,
                // as QuoteTotal times the value as given; e.g. QuoteTotal 200 and a value of 0.25
                // give InvoiceTotal 50.
                CalculatePercentageAgainstTotal(value);
                SetProperty(ref _percentageOfTotal, value);
            }
        }

        decimal _fixedAmountFromTotal;
        [ValueRequired]
        [Length(15)]
        [Description(typeof(AppStrings), nameof(AppStrings.FixAmountOfQuote))]
        public decimal FixedAmountFromTotal
        {
            get => _fixedAmountFromTotal;
            set
            {
                // The value becomes InvoiceTotal directly, with no check against QuoteTotal;
                // amounts above YetToBeInvoiced are caught later by the confirmation in
                // AddNewCompleted.
                CalculateFixedAmountTotal(value);
                SetProperty(ref _fixedAmountFromTotal, value);
            }
        }

        decimal _quoteTotal;
        public decimal QuoteTotal
        {
            get => _quoteTotal;
            set => SetProperty(ref _quoteTotal, value);
        }

        decimal _invoiced;
        public decimal Invoiced
        {
            get => _invoiced;
            set => SetProperty(ref _invoiced, value);
        }

        /// <summary>
        /// Quote total minus the amount already invoiced, floored at zero by CalculateInvoiceTotal.
        /// AddNewCompleted compares InvoiceTotal against this limit.
        /// </summary>
        decimal _yetToBeInvoiced;
        public decimal YetToBeInvoiced
        {
            get => _yetToBeInvoiced;
            set => SetProperty(ref _yetToBeInvoiced, value);
        }

        decimal _invoiceTotal;
        public decimal InvoiceTotal
        {
            get => _invoiceTotal;
            set => SetProperty(ref _invoiceTotal, value);
        }

        bool _groupEstimateLineItemEnabled = true;
        public bool GroupEstimateLineItemsEnabled
        {
            get => _groupEstimateLineItemEnabled;
            set => SetProperty(ref _groupEstimateLineItemEnabled, value);
        }

        bool _groupEstimateGroupsEnabled;
        public bool GroupEstimateGroupsEnabled
        {
            get => _groupEstimateGroupsEnabled;
            set => SetProperty(ref _groupEstimateGroupsEnabled, value);
        }

        bool _groupBOMsEnabled;
        public bool GroupBOMsEnabled
        {
            get => _groupBOMsEnabled;
            set => SetProperty(ref _groupBOMsEnabled, value);
        }

        /// <summary>
        /// Starts true, and PresentView resets it from the tax-rate check through the property
        /// setter.
        /// </summary>
        bool _groupEstimateLineItemIntoASingleLine = true;
        public bool GroupEstimateLineItemsIntoASingleLine
        {
            get => _groupEstimateLineItemIntoASingleLine;
            set
            {
                // Runs before the field is stored, so the enable flags and the other single-line
                // choices are updated first. Assigning the same value again still reruns it.
                OnGroupEstimateLineItemsEnabled(value);
                SetProperty(ref _groupEstimateLineItemIntoASingleLine, value);
            }
        }

        bool _groupEstimateGroupsIntoASingleLine;
        public bool GroupEstimateGroupsIntoASingleLine
        {
            get => _groupEstimateGroupsIntoASingleLine;
            set => SetProperty(ref _groupEstimateGroupsIntoASingleLine, value);
        }

        bool _groupBOMsIntoASingleLine;
        public bool GroupBOMsIntoASingleLine
        {
            get => _groupBOMsIntoASingleLine;
            set => SetProperty(ref _groupBOMsIntoASingleLine, value);
        }

        public bool ShouldShowBOMsOption
        {
            get
            {
                if (_featureAccessService.IsKitsAvailable())
                {
                    return true;
                }

                // Reached only when kits are not available. It reads _estimateEntity, so
                // PresentView must have run first.
                return _estimateEntity.EstimateLines.Any(l => l.IsBOM);
            }
        }
        // constructor
        public EnterPartialAmountForInvoiceViewModel(IWorkspace workspace) : base(workspace)
        {
            // Resolved through AppContext's service lookup; ShouldShowBOMsOption is its only user
            // here.
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            // initialize
            Caption = AppStrings.InvoiceOption;
            // PresentView and DismissCurrentView both switch on this, so by default the screen is
            // pushed onto and popped from the workspace.
            PresentationStyle = ViewPresentationStyle.Workspace;
        }

        #region private
        /// <summary>
        /// Keeps the grouping options consistent. Collapsing line items into one line rules out
        /// group and BOM grouping, and multiple tax rates rule them out whatever the choice.
        /// </summary>
        private void OnGroupEstimateLineItemsEnabled(bool enable)
        {
            if (enable)
            {
                GroupEstimateLineItemsEnabled = true;
            }

            // e.g. enable false with a single tax rate turns both on; enable true, or multiple tax
            // rates, turns both off.
            GroupEstimateGroupsEnabled = !enable && !_estimateHasMultipleTaxRates;
            GroupBOMsEnabled = !enable && !_estimateHasMultipleTaxRates;

            // if the option to group line items into a single line is enabled, we have to disable
            // both estimate grouops and bom grouping.
            if (!enable)
            {
                // Turning the line-item option off leaves the current group and BOM choices as
                // they are.
                return;
            }

            GroupEstimateGroupsIntoASingleLine = false;
            GroupBOMsIntoASingleLine = false;
        }
        #endregion
        
        #region public methods
        public void PresentView(InvoiceType invoiceType, EstimateEntity estimateEntity, System.Action<bool, object> callback)
        {
            SetScreenName(invoiceType);
            
            _callback = callback;
            _invoiceType = invoiceType;
            _estimateEntity = estimateEntity;
            // Must come before GetRemainingValue, because CalculateInvoiceTotal picks its formula
            // from InvoiceTypeId.
            _estimateEntity.InvoiceTypeId = InvoiceType;

            _estimateHasMultipleTaxRates = _estimateEntity != null && _estimateEntity.EstimateTaxTotals.Count() > 1;

            GetRemainingValue(estimateEntity);
            // Runs after _estimateHasMultipleTaxRates is set, since every default is derived from
            // it.
            SetDefaultConfigurationBasedOnType(estimateEntity);

            switch(PresentationStyle)
            {
                case ViewPresentationStyle.Workspace:
                    PushViewOnToWorkspace(TransitionAnimation.Slide);
                    break;
                case ViewPresentationStyle.Popover:
                    PresentPopover(isAnimated: true);
                    break;
                case ViewPresentationStyle.Modal:
                    PresentModalView(TransitionAnimation.Slide);
                    break;
            }
        }

        private void SetScreenName(InvoiceType invoiceType)
        {
            switch (invoiceType)
            {
                case InvoiceType.Percentage:
                    // Appends to whatever ScreenName already holds, so each call adds another
                    // suffix; other invoice types leave it unchanged.
                    ScreenName += " - " + AppStrings.PercentageOfQuoteTitle;
                    break;
                case InvoiceType.FixAmount:
                    ScreenName += " - " + AppStrings.FixAmountOfQuote;
                    break;
                case InvoiceType.RemainingAmount:
                    ScreenName += " - " + AppStrings.RemainingAmount;
                    break;
                default:
                    break;
            }
        }
        
        private void SetDefaultConfigurationBasedOnType(EstimateEntity estimateEntity)
        {
            GroupEstimateLineItemsEnabled = !_estimateHasMultipleTaxRates;
            GroupEstimateGroupsEnabled = !_estimateHasMultipleTaxRates;
            GroupBOMsEnabled = !_estimateHasMultipleTaxRates;

            // Must follow the three lines above, because this setter calls
            // OnGroupEstimateLineItemsEnabled. With a single tax rate that sets group and BOM
            // enabled back to false, so they end disabled while line items are collapsed. With
            // multiple tax rates every flag ends false.
            GroupEstimateLineItemsIntoASingleLine = !_estimateHasMultipleTaxRates;
            GroupEstimateGroupsIntoASingleLine = false;
            GroupBOMsIntoASingleLine = false;
        }

        public void Done()
        {
            // validate object
            var errors = Validator.ValidateWithReasons(this);
            // Only an error on the amount field that matches the chosen type stops Done. Errors on
            // other members, or any error under RemainingAmount, let it continue.
            if (errors != null)
            {
                // check if the error is in percentageoftotal field
                if ((_estimateEntity.InvoiceTypeId == InvoiceType.Percentage) &&
                        errors.Any(e => e.MemberNames.Any(name => name.Equals("PercentageOfTotal"))))
                {
                    return;
                }

                // check if the error is in fixedamountfromtotal field
                if ((_estimateEntity.InvoiceTypeId == InvoiceType.FixAmount) &&
                        errors.Any(e => e.MemberNames.Any(name => name.Equals("FixedAmountFromTotal"))))
                {
                    return;
                }
            }

            // Done does not dismiss the view itself.
            AddNewCompleted(true, GetNewInvoiceForEstimatesParams());
        }

        public void Back()
        {
            DismissCurrentView();
        }

        private void DismissCurrentView()
        {
            // Mirrors the switch in PresentView, so the view closes the same way it was opened.
            switch (PresentationStyle)
            {
                case ViewPresentationStyle.Workspace:
                    PopViewFromWorkspace();
                    break;
                case ViewPresentationStyle.Popover:
                    DismissPopover();
                    break;
                case ViewPresentationStyle.Modal:
                    DismissModalView();
                    break;
            }
        }

        private void AddNewCompleted(bool result, object resultData)
        {
            // Amounts up to and including the remaining balance go through without a prompt; e.g.
            // with YetToBeInvoiced 300, an InvoiceTotal of 300 invokes the callback directly and
            // 301 asks first.
            if(InvoiceTotal <= YetToBeInvoiced)
            {
                AddNewInvoice(result, resultData);
                return;
            }

            // ask customer to confirm if he wants to crate invoice.
            Confirm(AppStrings.InvoiceAmountGreaterThanQuoteTotal, MessageBoxButtons.ContinueCancel, (continueCreatingInvoice) =>
            {
                // A true result means the user chose Continue, and only then is
                // the invoice created.
                if (continueCreatingInvoice)
                {
                    AddNewInvoice(result, resultData);
                }
                
                return;
            });
        }

        private void AddNewInvoice(bool result, object resultData)
        {
            // Nothing happens when no callback was stored.
            _callback?.Invoke(result, resultData);
        }
        
        public NewInvoiceForEstimatesParams GetNewInvoiceForEstimatesParams()
        {
            // For fixed and remaining amounts, the third constructor argument is the currency
            // total.
            var newInvoicePriority = InvoiceTotal;

            if (_invoiceType == InvoiceType.Percentage)
            {
                // Percentage mode sends the entered value scaled by 100 instead of an amount; e.g.
                // 0.25 becomes 25.
                newInvoicePriority = PercentageOfTotal * 100;
            }

            return new NewInvoiceForEstimatesParams(
                new EstimateEntity[] { _estimateEntity },
                GroupEstimateLineItemsIntoASingleLine,
                newInvoicePriority,
                GroupEstimateGroupsIntoASingleLine,
                GroupBOMsIntoASingleLine
                );
        }

        // peforms initial set up
        private void GetRemainingValue(EstimateEntity estimateEntity)
        {
            // Without an estimate, the totals keep their previous values and InvoiceTotal is not
            // recomputed.
            if(estimateEntity == null)
            {
                return;
            }

            // get estimate totals
            QuoteTotal = estimateEntity.Total;
            Invoiced = estimateEntity.Invoiced;

            // calculate invoice total based on quote
            CalculateInvoiceTotal();
        }

        private void CalculateInvoiceTotal()
        {
            // e.g. QuoteTotal 1000 and Invoiced 1200 give -200, which is clamped so
            // YetToBeInvoiced is 0.
            var remainingAmount = (_quoteTotal - _invoiced);
            YetToBeInvoiced = (remainingAmount < 0m) ? 0m : remainingAmount;

            // Percentage and FixAmount use the amount entered so far. Any other type, including
            // RemainingAmount, falls through and invoices the whole remaining balance.
            if(_estimateEntity.InvoiceTypeId != null)
            {
                switch(_estimateEntity.InvoiceTypeId)
                {
                    case InvoiceType.Percentage:
                        CalculatePercentageAgainstTotal(PercentageOfTotal);
                        return;
                    case InvoiceType.FixAmount:
                        CalculateFixedAmountTotal(FixedAmountFromTotal);
                        return;
                }
            }

            InvoiceTotal = YetToBeInvoiced;
        }

        private void CalculatePercentageAgainstTotal(decimal percentageOfTotal)
        {
            InvoiceTotal = QuoteTotal * percentageOfTotal;
        }

        private void CalculateFixedAmountTotal(decimal fixedAmount)
        {
            InvoiceTotal = fixedAmount;
        }
        #endregion
    }
}
