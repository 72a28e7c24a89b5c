/*
 * Models one line of an estimate template and keeps its derived money figures current as its
 * inputs change. Setters for price, cost, quantity, discount and tax call private change hooks,
 * which run CalcTotals to recompute amount, discount, tax, cost and gross profit before asking the
 * owning EstimateTemplate to total itself. A line whose CostType is BOM takes its unit cost, unit
 * price and tax from child EstimateTemplateBOMLineEntity rows held in the same DomainContext, and
 * choosing a BOM rebuilds those rows from its components. A shared suspend counter lets
 * multi-field updates defer recalculation so CalcTotals runs once at the end, and the hooks stay
 * idle while the entity is detached or a copy is in progress. Foreign-key setters notify both the
 * old and new parent collections, and navigation properties resolve their entities by key through
 * the DomainContext.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using AutoMapper;
using System.Linq;

namespace JalneTia
{
    [Metadata(typeof(EstimateLineEntityMetadata))]
    [CustomValidator(typeof(EstimateTemplateLineEntityValidator), "Validate")]
    public class EstimateTemplateLineEntity : Entity
    {
        #region Entity
        /// <summary>
        /// Nesting depth of SuspendCalcTotals calls. CalcTotals and UpdateEstimateTemplateTotals do
        /// nothing while it is non-zero, so each Suspend must be matched by exactly one Resume,
        /// normally in a finally block. The check is != 0, so a surplus Resume that takes it below
        /// zero also leaves recalculation switched off.
        /// </summary>
        private int _suspendCalcTotalCount = default(int);

        /// <summary>
        /// Attribute metadata for Description, read through the Metadata attribute on the class
        /// rather than placed on the property itself.
        /// </summary>
        public class EstimateLineEntityMetadata
        {
            [ValueRequired]
            [Length(1000)]
            [Description(typeof(Resources.AppStrings), "Description")]
            public string Description { get; set; }
        }

        #region Properties

        /// <summary>
        /// Has no setter, so OnCostTypeChanged raises its change notification whenever CostType
        /// changes.
        /// </summary>
        public bool IsBOM
        {
            get { return CostType == (int)EstimateLineCostType.BOM; }
        }

        /// <summary>
        /// Recomputed from CostType on every read; OnCostTypeChanged re-announces it as well.
        /// </summary>
        public string ItemCode
        {
            get { return GetCostTypeItemCode(); }
        }

        public string QuantityAndPriceCaption
        {
            get
            {
                string caption = null;

                // Misc lines show only the price; every other cost type shows quantity at price.
                if (CostType == (int)EstimateLineCostType.Misc)
                {
                    caption = PriceHelper.Format(UnitPrice);
                }
                else
                {
                    caption = string.Concat(QuantityHelper.Format(Quantity), " @ ", PriceHelper.Format(UnitPrice));
                }

                if (DiscountPercentage != 0)
                {
                    // DiscountPercentage is a fraction, and the 00% format scales it by 100 and
                    // pads to two digits: 0.15 gives 15% and 0.05 gives 05%, followed by the
                    // localized Discount text.
                    caption += string.Format(" {0:00%} {1}", DiscountPercentage, Resources.AppStrings.Discount);
                }

                return caption;
            }
        }

        /// <summary>
        /// Cached tax rate object; the persisted values are TaxRateDescription and
        /// TaxRatePercentage, and OnLoaded rebuilds this cache from them.
        /// </summary>
        private TaxRateEntity _taxRate;
        public TaxRateEntity TaxRate
        {
            get { return _taxRate; }
            set
            {
                if (_taxRate == value)
                    return;

                _taxRate = value;

                // Raises the counter before copying description and percentage so their own change
                // hooks, which would call CalcTotals, return early.
                // SetTaxRateDescriptionAndPercentage resumes in its finally block, so the counter
                // is back to its earlier value when CalcTotals below runs once.
                SuspendCalcTotals();
                SetTaxRateDescriptionAndPercentage(value);
                CalcTotals();
            
                // Raised only after CalcTotals, so handlers of this notification already see the
                // recomputed Tax and Amount.
                RaisePropertyChanged("TaxRate");
            }
        }
        #endregion

        protected override void OnLoaded(DomainContext context)
        {
            // Rebuilds the TaxRate cache after loading by matching both the stored description and
            // rate against the default context's tax rates; the first match wins, and with none
            // the cache stays null and the method stops before touching Description.
            TaxRateEntity taxRateEntity = MellatraDomainContext.Default.TaxRates.FirstOrDefault(tr => (tr.Description == TaxRateDescription && tr.Rate == TaxRatePercentage));

            if (taxRateEntity == null)
                return;
            
            // Normalizes a loaded null Description to an empty string.
            if (Description == null)
                Description = string.Empty;

            // Assigns the field rather than the TaxRate property so loading neither rewrites
            // TaxRateDescription and TaxRatePercentage nor triggers CalcTotals; only the
            // notification is raised.
            _taxRate = taxRateEntity;
            RaisePropertyChanged("TaxRate");
        }
        #endregion
        
        /// <summary>
        /// Defers recalculation. Pair every call with ResumeCalcTotals, usually in a finally, and
        /// call CalcTotals afterwards, since resuming does not recalculate by itself.
        /// </summary>
        public void SuspendCalcTotals()
        {
            _suspendCalcTotalCount++;
        }

        /// <summary>
        /// Only decrements the counter; any recalculation skipped while suspended is not replayed
        /// here.
        /// </summary>
        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount--;
        }
        
        /// <summary>
        /// Recomputes every derived figure from UnitPrice, UnitCost, Quantity, DiscountPercentage
        /// and TaxRatePercentage, then the parent's totals. It does nothing while suspended or when
        /// the line has no EstimateTemplate, because tax and gross profit need the template's
        /// TaxCalculationMethodId. Example: UnitPrice 12.50, Quantity 3 and DiscountPercentage 0.1
        /// give base 37.50, Amount 33.75, DiscountAmount 3.75 and UnitDiscount 1.25.
        /// </summary>
        public void CalcTotals()
        {
            if (_suspendCalcTotalCount != 0 || EstimateTemplate == null)
                return;

            // For BOM lines this first recomputes each child line and resets UnitCost and
            // UnitPrice from them, so the steps below use current child figures.
            PreCalculateBomCostTypePrices();

            // The base is kept unrounded; Amount and DiscountAmount are each rounded from this
            // same exact product.
            decimal baseAmount = CalculateBaseAmount();
            Amount = CalculateDiscountedAmount(baseAmount);
            DiscountAmount = CalculateDiscountAmount(baseAmount);

            // Order matters here: UnitDiscount reads the DiscountAmount just set, Tax reads
            // Amount, and GrossProfit below reads both Tax and CostAmount.
            UnitDiscount = CalculateUnitDiscount();
            Tax = CalculateLineItemTax();
            CostAmount = CalculateCostAmount();

            decimal amountExcludingTax = Amount;
            // When the template's TaxCalculationMethodId is TaxIdInclusive, Tax is subtracted from
            // Amount before profit is measured: Amount 110, Tax 10 and CostAmount 60 give
            // GrossProfit 40, while for any other method the whole Amount is used, giving 50.
            if (EstimateTemplate.TaxCalculationMethodId == (int)TaxCalculationMethod.TaxIdInclusive)
            {
                amountExcludingTax -= Tax;
            }
            
            GrossProfit = CalculateLineItemGrossProfit(amountExcludingTax);

            // Runs last so the parent template totals see this line's final figures.
            UpdateEstimateTemplateTotals();
        }

        /// <summary>
        /// Cost of the whole quantity, rounded with CurrencyHelper independently of the price side.
        /// </summary>
        private decimal CalculateCostAmount()
        {
            return CurrencyHelper.Round(UnitCost * Quantity);
        }

        /// <summary>
        /// Pulls a fresh unit price from the current source for the cost type; Misc lines keep
        /// their entered price because no case matches them. Setting UnitPrice fires
        /// OnUnitPriceChanged, which recalculates totals when attached and not copying.
        /// </summary>
        public void RefreshUnitPrice()
        {
            switch (CostType)
            {
                case (int)EstimateLineCostType.BOM:
                    // Child lines are refreshed first so the summed price below reflects their new
                    // prices.
                    foreach (EstimateTemplateBOMLineEntity etbl in EstimateTemplateBOMLines)
                    {
                        etbl.RefreshUnitPrice();
                    }
                    CalcUnitPriceFromEstimateTemplateBOMLines();
                    break;
                case (int)EstimateLineCostType.Product:
                    // The lookup is passed the current TaxRatePercentage and the template's tax
                    // method, so the tax rate needs to be settled before the price is refreshed.
                    UnitPrice = ProductPriceHelper.GetProductPrice(Product, EstimateTemplate.PriceGroup,
                                                                              TaxRatePercentage,
                                                                              EstimateTemplate.TaxCalculationMethodId);
                    break;
                case (int)EstimateLineCostType.Labour:
                    UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(WorkType, EstimateTemplate.PriceGroup,
                                                                              TaxRatePercentage,
                                                                              EstimateTemplate.TaxCalculationMethodId);
                    break;
            }
        }

        /// <summary>
        /// Same pattern as RefreshUnitPrice for cost: BOM sums refreshed child lines, Product and
        /// Labour copy the source's UnitCost, and Misc is left unchanged.
        /// </summary>
        public void RefreshUnitCost()
        {
            switch (CostType)
            {
                case (int)EstimateLineCostType.BOM:
                    foreach (EstimateTemplateBOMLineEntity etbl in EstimateTemplateBOMLines)
                    {
                        etbl.RefreshUnitCost();
                    }
                    // Sums each child's CostAmount, which the children computed themselves.
                    CalcUnitCostFromEstimateTemplateBOMLines();
                    break;
                case (int)EstimateLineCostType.Product:
                    UnitCost = Product.UnitCost;
                    break;
                case (int)EstimateLineCostType.Labour:
                    UnitCost = WorkType.UnitCost;
                    break;
            }
        }

        /// <summary>
        /// Restores the tax rate from the line's source. BOM lines set no rate of their own and
        /// push the default down to each child, since a BOM line's Tax is the sum of its children's
        /// Tax.
        /// </summary>
        public void SetToDefaultTax()
        {
            switch (CostType)
            {
                case (int)EstimateLineCostType.Labour:
                    // Uses the source's TaxRate directly, whereas OnWorkTypeChanged and
                    // OnProductChanged pass it through EstimateTemplate.GetDefaultTaxRate.
                    TaxRate = WorkType.TaxRate;
                    break;
                case (int)EstimateLineCostType.Product:
                    TaxRate = Product.TaxRate;
                    break;
                case (int)EstimateLineCostType.BOM:
                    foreach (EstimateTemplateBOMLineEntity bomLine in EstimateTemplateBOMLines)
                    {
                        bomLine.SetToDefaultTax();
                    }
                    break;
                case (int)EstimateLineCostType.Misc:
                    TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
                    break;
            }

            // TaxRate assignments above already recalculated; this call also covers the BOM case,
            // where only the children changed.
            CalcTotals();
        }

        /// <summary>
        /// Applies the system's no-tax rate; for a BOM line only the children change, because the
        /// parent's Tax is summed from them.
        /// </summary>
        public void SetToNoTax()
        {
            if (CostType == (int)EstimateLineCostType.BOM)
            {
                foreach (EstimateTemplateBOMLineEntity bomLine in EstimateTemplateBOMLines)
                {
                    bomLine.SetToNoTax();
                }
            }
            else
            {
                TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            }

            CalcTotals();
        }

        /// <summary>
        /// Margin on the line: the amount passed in minus CostAmount, so CostAmount must be
        /// computed before this is called.
        /// </summary>
        private decimal CalculateLineItemGrossProfit(decimal amountExcludingTax)
        {
            return amountExcludingTax - CostAmount;
        }

        /// <summary>
        /// BOM lines take Tax as the sum of their children's Tax and ignore their own
        /// TaxRatePercentage; other lines compute it from the discounted Amount, so Amount must be
        /// set first.
        /// </summary>
        private decimal CalculateLineItemTax()
        {
            if (CostType == (int) EstimateLineCostType.BOM)
            {
                return EstimateTemplateBOMLines.Select(e => e.Tax).Sum();
            }

            return TaxHelper.CalculateTax(Amount, TaxRatePercentage, EstimateTemplate.TaxCalculationMethodId);
        }

        private decimal CalculateUnitDiscount()
        {
            // Spreads the rounded discount back over each unit: DiscountAmount 3.75 over Quantity
            // 3 gives 1.25. A zero quantity returns 0 because decimal division by zero throws.
            if (Quantity != 0)
            {
                return PriceHelper.Round(DiscountAmount / Quantity);
            }

            return 0;
        }

        /// <summary>
        /// Refreshes a BOM line's unit figures from its children inside a suspension, because
        /// setting UnitCost and UnitPrice fires hooks that would otherwise re-enter CalcTotals
        /// partway through the current run.
        /// </summary>
        private void PreCalculateBomCostTypePrices()
        {
            if (CostType != (int)EstimateLineCostType.BOM)
                return;

            SuspendCalcTotals();

            try
            {
                RefreshBomLinesTotals();
                CalcUnitCostAndUnitPriceFromEstimateTemplateBOMLines();
            }
            finally
            {
                ResumeCalcTotals();
            }
        }
          
        /// <summary>
        /// Rounded discount on the unrounded base, for example 37.50 at 0.1 gives 3.75; a zero
        /// percentage returns 0 directly.
        /// </summary>
        private decimal CalculateDiscountAmount(decimal baseAmount)
        {
            if (DiscountPercentage == 0)
            {
                return 0;
            }

            return CurrencyHelper.Round(baseAmount * DiscountPercentage);
        }

        private decimal CalculateDiscountedAmount(decimal baseAmount)
        {
            // Base times the remaining fraction, rounded: 37.50 times 0.9 gives 33.75. Amount and
            // DiscountAmount are rounded independently, so their sum can differ from the base by a
            // rounding step.
            return CurrencyHelper.Round(baseAmount * CalculateAmountPercentage());
        }

        private decimal CalculateAmountPercentage()
        {
            // DiscountPercentage is a fraction, so 0.1 leaves 0.9 of the base; a value above 1
            // would make the factor negative.
            return 1 - DiscountPercentage;
        }

        /// <summary>
        /// Left unrounded so both the discount and the discounted amount start from the same exact
        /// product.
        /// </summary>
        private decimal CalculateBaseAmount()
        {
            return UnitPrice * Quantity;
        }

        private void RefreshBomLinesTotals()
        {
            // Recomputes each child line's totals before their CostAmount is summed.
            EstimateTemplateBOMLines.ForEach(x => x.CalcTotals());
        }

        /// <summary>
        /// Used both by CalcTotals for BOM lines and by OnBOMChanged after the children are
        /// rebuilt.
        /// </summary>
        private void CalcUnitCostAndUnitPriceFromEstimateTemplateBOMLines()
        {
            CalcUnitCostFromEstimateTemplateBOMLines();
            CalcUnitPriceFromEstimateTemplateBOMLines();
        }

        private void CalcUnitCostFromEstimateTemplateBOMLines()
        {
            // A BOM line's unit cost is the total of its children's CostAmount, so one unit of
            // this line stands for one full set of components.
            UnitCost = EstimateTemplateBOMLines.Sum(etbl => etbl.CostAmount);
        }

        private void CalcUnitPriceFromEstimateTemplateBOMLines()
        {
            // Sums each child's UnitPrice times Quantity without rounding, unlike the cost side,
            // which sums the children's CostAmount.
            UnitPrice = EstimateTemplateBOMLines.Sum(etbl => etbl.UnitPrice * etbl.Quantity);
        }

        /// <summary>
        /// Pushes this line's result into the parent; skipped while suspended and when the line has
        /// no template.
        /// </summary>
        private void UpdateEstimateTemplateTotals()
        {
            if (_suspendCalcTotalCount != 0)
                return;

            if (EstimateTemplate != null)
            {
                EstimateTemplate.CalcTotals();
            }
        }

        private string GetCostTypeItemCode()
        {
            // Any CostType other than Product, Labour or BOM, including values outside the enum,
            // falls back to the Misc caption.
            switch (CostType)
            {
                case (int)EstimateLineCostType.Product:
                    return GetProductItemCode();
                case (int)EstimateLineCostType.Labour:
                    return GetLabourItemCode();
                case (int) EstimateLineCostType.BOM:
                    return Resources.AppStrings.BOM;
                default:
                    return Resources.AppStrings.Misc;
            }
        }

        private string GetProductItemCode()
        {
            // Returns an empty string when no product resolves, which happens when the entity is
            // detached or ProductId is unset.
            if (Product == null)
                return string.Empty;

            return Product.ProductCode;
        }

        private string GetLabourItemCode()
        {
            // Returns an empty string when no work type resolves, for the same reasons as the
            // product case.
            if (WorkType == null)
                return string.Empty;

            return WorkType.Name;
        }
        
        /// <summary>
        /// Only to be called after a SuspendCalcTotals: its finally block performs the matching
        /// ResumeCalcTotals even if a setter throws. A null rate clears the description and sets
        /// the percentage to 0.
        /// </summary>
        private void SetTaxRateDescriptionAndPercentage(TaxRateEntity value)
        {
            try
            {
                if (value != null)
                {
                    TaxRateDescription = value.Description;
                    TaxRatePercentage = value.Rate;
                }
                else
                {
                    TaxRateDescription = null;
                    TaxRatePercentage = 0;
                }
            }
            finally
            {
                ResumeCalcTotals();
            }
        }

        /// <summary>
        /// Backing fields for the persisted properties below; each setter compares against its
        /// field to skip assignments that change nothing.
        /// </summary>
        private Guid _estimateTemplateId;
        private Guid _id;
        private int _costType;
        private string _description;
        private decimal _unitCost;
        private decimal _unitPrice;
        private decimal _unitDiscount;
        private decimal _quantity;
        private decimal _discountPercentage;
        private decimal _taxRatePercentage;
        private string _taxRateDescription;
        private decimal _tax;
        private decimal _amount;
        private decimal _discountAmount;
        private decimal _costAmount;
        private decimal _grossProfit;
        private int _sortOrder;
        private Guid? _bomId;
        private Guid? _estimateTemplateLineGroupId;
        private Guid? _productId;
        private Guid? _workTypeId;

        /// <summary>
        /// The entity key is Id, which is why the Id setter refuses changes once the entity belongs
        /// to a DomainContext.
        /// </summary>
        public override object Key
        {
            get { return Id; }
        }

        [JsonProperty]
        [DataMember]
        public Guid EstimateTemplateId
        {
            get { return _estimateTemplateId; }
            // This foreign key has no change hook, so moving a line to another template does not
            // itself recalculate either template's totals.
            set
            {
                if (_estimateTemplateId == value)
                    return;

                // Both parents are looked up before the field changes, because afterwards the old
                // id is gone; with no DomainContext both are null and only this entity's
                // notifications fire.
                Entity oldParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), _estimateTemplateId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), value);

                // Changing events for the id, the navigation property and both parents'
                // EstimateTemplateLines go out before the write, and the matching changed events
                // after it.
                RaisePropertyChanging("EstimateTemplateId");
                RaisePropertyChanging("EstimateTemplate");
                oldParent?.RaisePropertyChanging("EstimateTemplateLines");
                newParent?.RaisePropertyChanging("EstimateTemplateLines");

                _estimateTemplateId = value;

                RaisePropertyChanged("EstimateTemplateId");
                RaisePropertyChanged("EstimateTemplate");
                oldParent?.RaisePropertyChanged("EstimateTemplateLines");
                newParent?.RaisePropertyChanged("EstimateTemplateLines");
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                // Id can only be assigned while detached; once in a DomainContext it is the lookup
                // key and any change throws.
                if (DomainContext != null)
                    throw new Exception(Entity.KeyPropertyChangeError);

                RaisePropertyChanging("Id");
                _id = value;
                RaisePropertyChanged("Id");
            }
        }

        [JsonProperty]
        [DataMember]
        public int CostType
        {
            get { return _costType; }
            set
            {
                if (_costType == value)
                    return;

                RaisePropertyChanging("CostType");
                _costType = value;
                RaisePropertyChanged("CostType");
                // The hook runs after the new value is stored, so IsBOM and ItemCode are read
                // against it.
                OnCostTypeChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                    return;

                RaisePropertyChanging("Description");
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal UnitCost
        {
            get { return _unitCost; }
            set
            {
                if (_unitCost == value)
                    return;

                RaisePropertyChanging("UnitCost");
                _unitCost = value;
                RaisePropertyChanged("UnitCost");
                // Every change in unit cost reaches CalcTotals through OnUnitCostChanged.
                OnUnitCostChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal UnitPrice
        {
            get { return _unitPrice; }
            set
            {
                if (_unitPrice == value)
                    return;

                RaisePropertyChanging("UnitPrice");
                _unitPrice = value;
                RaisePropertyChanged("UnitPrice");
                OnUnitPriceChanged();
            }
        }

        /// <summary>
        /// An output of CalcTotals; like Tax, Amount, DiscountAmount, CostAmount and GrossProfit,
        /// its setter has no change hook, so CalcTotals can write it without triggering itself
        /// again.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal UnitDiscount
        {
            get { return _unitDiscount; }
            set
            {
                if (_unitDiscount == value)
                    return;

                RaisePropertyChanging("UnitDiscount");
                _unitDiscount = value;
                RaisePropertyChanged("UnitDiscount");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity == value)
                    return;

                RaisePropertyChanging("Quantity");
                _quantity = value;
                RaisePropertyChanged("Quantity");
                OnQuantityChanged();
            }
        }

        /// <summary>
        /// Stored as a fraction of the base amount, 0.1 for ten per cent, as the caption format and
        /// CalculateAmountPercentage both treat it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal DiscountPercentage
        {
            get { return _discountPercentage; }
            set
            {
                if (_discountPercentage == value)
                    return;

                RaisePropertyChanging("DiscountPercentage");
                _discountPercentage = value;
                RaisePropertyChanged("DiscountPercentage");
                OnDiscountPercentageChanged();
            }
        }

        /// <summary>
        /// Persisted copy of the rate from TaxRate; assigning it directly recalculates totals but
        /// leaves the cached TaxRate object as it was.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal TaxRatePercentage
        {
            get { return _taxRatePercentage; }
            set
            {
                if (_taxRatePercentage == value)
                    return;

                RaisePropertyChanging("TaxRatePercentage");
                _taxRatePercentage = value;
                RaisePropertyChanged("TaxRatePercentage");
                OnTaxRatePercentageChanged();
            }
        }

        /// <summary>
        /// Together with TaxRatePercentage, used by OnLoaded to find the matching TaxRateEntity
        /// again.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string TaxRateDescription
        {
            get { return _taxRateDescription; }
            set
            {
                if (_taxRateDescription == value)
                    return;

                RaisePropertyChanging("TaxRateDescription");
                _taxRateDescription = value;
                RaisePropertyChanged("TaxRateDescription");
                OnTaxRateDescriptionChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Tax
        {
            get { return _tax; }
            set
            {
                if (_tax == value)
                    return;

                RaisePropertyChanging("Tax");
                _tax = value;
                RaisePropertyChanged("Tax");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                if (_amount == value)
                    return;

                RaisePropertyChanging("Amount");
                _amount = value;
                RaisePropertyChanged("Amount");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal DiscountAmount
        {
            get { return _discountAmount; }
            set
            {
                if (_discountAmount == value)
                    return;

                RaisePropertyChanging("DiscountAmount");
                _discountAmount = value;
                RaisePropertyChanged("DiscountAmount");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal CostAmount
        {
            get { return _costAmount; }
            set
            {
                if (_costAmount == value)
                    return;

                RaisePropertyChanging("CostAmount");
                _costAmount = value;
                RaisePropertyChanged("CostAmount");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal GrossProfit
        {
            get { return _grossProfit; }
            set
            {
                if (_grossProfit == value)
                    return;

                RaisePropertyChanging("GrossProfit");
                _grossProfit = value;
                RaisePropertyChanged("GrossProfit");
            }
        }

        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder == value)
                    return;

                RaisePropertyChanging("SortOrder");
                _sortOrder = value;
                RaisePropertyChanged("SortOrder");
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? BOMId
        {
            get { return _bomId; }
            set
            {
                if (_bomId == value)
                    return;

                // Same parent notification sequence as EstimateTemplateId, with BOMEntity as the
                // parent type.
                Entity oldParent = DomainContext?.FindEntityByKey(typeof(BOMEntity), _bomId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(BOMEntity), value);

                RaisePropertyChanging("BOMId");
                RaisePropertyChanging("BOM");
                oldParent?.RaisePropertyChanging("EstimateTemplateLines");
                newParent?.RaisePropertyChanging("EstimateTemplateLines");

                _bomId = value;

                RaisePropertyChanged("BOMId");
                RaisePropertyChanged("BOM");
                oldParent?.RaisePropertyChanged("EstimateTemplateLines");
                newParent?.RaisePropertyChanged("EstimateTemplateLines");

                // Runs after all notifications, so the hook sees the new BOMId and BOM resolves to
                // the new entity.
                OnBOMChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? EstimateTemplateLineGroupId
        {
            get { return _estimateTemplateLineGroupId; }
            set
            {
                if (_estimateTemplateLineGroupId == value)
                    return;

                Entity oldParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateLineGroupEntity), _estimateTemplateLineGroupId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateLineGroupEntity), value);

                RaisePropertyChanging("EstimateTemplateLineGroupId");
                RaisePropertyChanging("EstimateTemplateLineGroup");
                oldParent?.RaisePropertyChanging("EstimateTemplateLines");
                newParent?.RaisePropertyChanging("EstimateTemplateLines");

                _estimateTemplateLineGroupId = value;

                RaisePropertyChanged("EstimateTemplateLineGroupId");
                RaisePropertyChanged("EstimateTemplateLineGroup");
                oldParent?.RaisePropertyChanged("EstimateTemplateLines");
                newParent?.RaisePropertyChanged("EstimateTemplateLines");

                // Only the template's group totals are recalculated for a regrouped line.
                OnEstimateTemplateLineGroupChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? ProductId
        {
            get { return _productId; }
            set
            {
                if (_productId == value)
                    return;

                Entity oldParent = DomainContext?.FindEntityByKey(typeof(ProductEntity), _productId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(ProductEntity), value);

                RaisePropertyChanging("ProductId");
                RaisePropertyChanging("Product");
                oldParent?.RaisePropertyChanging("EstimateTemplateLines");
                newParent?.RaisePropertyChanging("EstimateTemplateLines");

                _productId = value;

                RaisePropertyChanged("ProductId");
                RaisePropertyChanged("Product");
                oldParent?.RaisePropertyChanged("EstimateTemplateLines");
                newParent?.RaisePropertyChanged("EstimateTemplateLines");

                // Fills description, tax and prices from the newly linked product, if one
                // resolves.
                OnProductChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? WorkTypeId
        {
            get { return _workTypeId; }
            set
            {
                if (_workTypeId == value)
                    return;

                Entity oldParent = DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), _workTypeId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), value);

                RaisePropertyChanging("WorkTypeId");
                RaisePropertyChanging("WorkType");
                oldParent?.RaisePropertyChanging("EstimateTemplateLines");
                newParent?.RaisePropertyChanging("EstimateTemplateLines");

                _workTypeId = value;

                RaisePropertyChanged("WorkTypeId");
                RaisePropertyChanged("WorkType");
                oldParent?.RaisePropertyChanged("EstimateTemplateLines");
                newParent?.RaisePropertyChanged("EstimateTemplateLines");

                // Fills description, tax and prices from the newly linked work type, if one
                // resolves.
                OnWorkTypeChanged();
            }
        }

        public BOMEntity BOM
        {
            get
            {
                // Resolved through the DomainContext on every read; null when detached or when
                // BOMId is unset.
                if (DomainContext == null || !BOMId.HasValue)
                    return null;

                return DomainContext.FindEntityByEntityKey<BOMEntity>(new EntityKey(typeof(BOMEntity), BOMId));
            }
            set
            {
                if (BOM == value)
                    return;

                if (value != null)
                {
                    // Both entities must belong to the same DomainContext, so a navigation value
                    // cannot link across contexts or from a detached entity.
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    // Setting the foreign key does the real work, including its notifications and
                    // OnBOMChanged.
                    BOMId = (Guid?)value.Key;
                }
                else
                {
                    BOMId = null;
                }

                RaisePropertyChanged("BOM");
            }
        }

        public EstimateTemplateEntity EstimateTemplate
        {
            get
            {
                // Guid.Empty marks a missing template because this key is not nullable.
                if (DomainContext == null || EstimateTemplateId == Guid.Empty)
                    return null;

                return DomainContext.FindEntityByEntityKey<EstimateTemplateEntity>(new EntityKey(typeof(EstimateTemplateEntity), EstimateTemplateId));
            }
            set
            {
                if (EstimateTemplate == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    EstimateTemplateId = (Guid)value.Key;
                }
                else
                {
                    EstimateTemplateId = Guid.Empty;
                }

                RaisePropertyChanged("EstimateTemplate");
            }
        }

        public ProductEntity Product
        {
            get
            {
                if (DomainContext == null || !ProductId.HasValue)
                    return null;

                return DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), ProductId));
            }
            set
            {
                if (Product == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    ProductId = (Guid?)value.Key;
                }
                else
                {
                    ProductId = null;
                }

                RaisePropertyChanged("Product");
            }
        }

        public WorkTypeEntity WorkType
        {
            get
            {
                if (DomainContext == null || !WorkTypeId.HasValue)
                    return null;

                return DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), WorkTypeId));
            }
            set
            {
                if (WorkType == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    WorkTypeId = (Guid?)value.Key;
                }
                else
                {
                    WorkTypeId = null;
                }

                RaisePropertyChanged("WorkType");
            }
        }

        public EstimateTemplateLineGroupEntity EstimateTemplateLineGroup
        {
            get
            {
                if (DomainContext == null || !EstimateTemplateLineGroupId.HasValue)
                    return null;

                return DomainContext.FindEntityByEntityKey<EstimateTemplateLineGroupEntity>(new EntityKey(typeof(EstimateTemplateLineGroupEntity), EstimateTemplateLineGroupId));
            }
            set
            {
                if (EstimateTemplateLineGroup == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    EstimateTemplateLineGroupId = (Guid?)value.Key;
                }
                else
                {
                    EstimateTemplateLineGroupId = null;
                }

                RaisePropertyChanged("EstimateTemplateLineGroup");
            }
        }

        public IEnumerable<EstimateTemplateBOMLineEntity> EstimateTemplateBOMLines
        {
            get
            {
                // Built on each read by scanning every EstimateTemplateBOMLineEntity in the
                // DomainContext for a matching EstimateTemplateLineId, so cost grows with the
                // whole set, not just this line's children. The result is a sorted view over this
                // snapshot list, so children added later are not included.
                List<EstimateTemplateBOMLineEntity> estimateTemplateBOMLines = new List<EstimateTemplateBOMLineEntity>();

                foreach (EstimateTemplateBOMLineEntity bomLine in DomainContext.GetEntitySet<EstimateTemplateBOMLineEntity>())
                {
                    if (bomLine.EstimateTemplateLineId == Id)
                        estimateTemplateBOMLines.Add(bomLine);
                }

                IEnumerable<EstimateTemplateBOMLineEntity> sortedEstimateTemplateBOMLines = estimateTemplateBOMLines;
                // The ref parameter lets OnSortEstimateTemplateBOMLines replace the list with an
                // ordered sequence; without it the list stays in entity-set order.
                OnSortEstimateTemplateBOMLines(estimateTemplateBOMLines, ref sortedEstimateTemplateBOMLines);
                return sortedEstimateTemplateBOMLines;
            }
        }

        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Raises the EstimateTemplateLines collection change on each of the five parent types
            // this line can reference, using the stored key fields.
            RaiseParentCollectionChanged(context, _estimateTemplateId, typeof(EstimateTemplateEntity), "EstimateTemplateLines");
            RaiseParentCollectionChanged(context, _bomId, typeof(BOMEntity), "EstimateTemplateLines");
            RaiseParentCollectionChanged(context, _estimateTemplateLineGroupId, typeof(EstimateTemplateLineGroupEntity), "EstimateTemplateLines");
            RaiseParentCollectionChanged(context, _productId, typeof(ProductEntity), "EstimateTemplateLines");
            RaiseParentCollectionChanged(context, _workTypeId, typeof(WorkTypeEntity), "EstimateTemplateLines");
        }

        /// <summary>
        /// This hook and the ones after it return at once while detached or InCopyOperation, so
        /// values assigned in those states are stored with no recalculation or cascade. A cost type
        /// change only re-announces IsBOM and ItemCode; it does not recalculate totals.
        /// </summary>
        private void OnCostTypeChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            RaisePropertyChanged("IsBOM");
            RaisePropertyChanged("ItemCode");
        }

        private void OnUnitCostChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            CalcTotals();
        }

        private void OnUnitPriceChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            // QuantityAndPriceCaption has no setter, so each input it shows raises its change from
            // its own hook.
            RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }

        private void OnQuantityChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }

        private void OnDiscountPercentageChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }

        private void OnTaxRatePercentageChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            CalcTotals();
        }

        private void OnTaxRateDescriptionChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            // When description and percentage change together through the TaxRate setter, the
            // suspension there makes this call and OnTaxRatePercentageChanged return early,
            // leaving a single recalculation.
            CalcTotals();
        }

        /// <summary>
        /// Rebuilds the child BOM lines from the selected BOM's components. The work runs under
        /// suspension so the many property writes each skip CalcTotals, and one CalcTotals runs at
        /// the end.
        /// </summary>
        private void OnBOMChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            SuspendCalcTotals();

            try
            {
                // Existing children are removed from the default context first; the loop iterates
                // a materialized list, not the entity set, so the removals do not disturb the
                // enumeration.
                foreach (EstimateTemplateBOMLineEntity bomLine in EstimateTemplateBOMLines.ToList())
                {
                    MellatraDomainContext.Default.EstimateTemplateBOMLines.Remove(bomLine);
                }

                // Resets the line; these writes also apply when BOM is cleared to null, leaving a
                // zero-priced line with no children.
                TaxRate = null;
                Description = string.Empty;
                UnitCost = 0;
                UnitPrice = 0;

                if (BOM != null)
                {
                    // A BOM with no components throws; the finally block still resumes the
                    // counter, but the old children are already removed and the fields reset.
                    if (!BOM.BOMComponents.Any())
                        throw new Exception("BOM components missing");

                    foreach (BOMComponentEntity component in BOM.BOMComponents)
                    {
                        // Id is set in the initializer, before Add, since the Id setter throws
                        // once the entity has a DomainContext.
                        EstimateTemplateBOMLineEntity bomLine = new EstimateTemplateBOMLineEntity { Id = Guid.NewGuid() };
                        MellatraDomainContext.Default.EstimateTemplateBOMLines.Add(bomLine);

                        // The child's recalculation is suspended while its fields are filled, and
                        // its CalcTotals is called once after the resume.
                        bomLine.SuspendCalcTotals();

                        try
                        {
                            bomLine.EstimateTemplate = EstimateTemplate;
                            bomLine.EstimateTemplateLine = this;
                            bomLine.CostType = component.CostType;
                            bomLine.Product = component.Product;
                            bomLine.WorkType = component.WorkType;
                            bomLine.Description = component.Description;
                            bomLine.Quantity = component.Quantity;
                            bomLine.SortOrder = component.SortOrder;

                            if (component.CostType == (int)EstimateLineCostType.Product)
                            {
                                // For products the product's description overwrites the component
                                // description set above, and TaxRate is assigned before UnitPrice
                                // because the price lookup is passed bomLine.TaxRatePercentage.
                                bomLine.Description = component.Product.Description;
                                bomLine.TaxRate = component.Product.TaxRate;
                                bomLine.UnitCost = component.Product.UnitCost;
                                bomLine.UnitPrice = ProductPriceHelper.GetProductPrice(component.Product, EstimateTemplate.PriceGroup,
                                                                                                 bomLine.TaxRatePercentage,
                                                                                                 EstimateTemplate.TaxCalculationMethodId);
                            }
                            else if (component.CostType == (int)EstimateLineCostType.Labour)
                            {
                                bomLine.TaxRate = component.WorkType.TaxRate;
                                bomLine.UnitCost = component.WorkType.UnitCost;
                                bomLine.UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(component.WorkType, EstimateTemplate.PriceGroup,
                                                                                                 bomLine.TaxRatePercentage,
                                                                                                 EstimateTemplate.TaxCalculationMethodId);
                            }
                            else
                            {
                                // Any other cost type takes tax, cost and price from the
                                // component's Misc fields.
                                bomLine.TaxRate = component.MiscTaxRate;
                                bomLine.UnitCost = component.MiscCost.Value;
                                bomLine.UnitPrice = component.MiscPrice.Value;
                            }
                        }
                        finally
                        {
                            bomLine.ResumeCalcTotals();
                        }

                        // Called after the child's suspension is lifted so its totals reflect
                        // every field set above.
                        bomLine.CalcTotals();
                    }

                    // With the children in place the line takes the BOM's description and sums its
                    // unit cost and price from them; TaxRate stays null because a BOM line's Tax
                    // is summed from its children.
                    Description = BOM.Description;
                    CalcUnitCostAndUnitPriceFromEstimateTemplateBOMLines();
                    TaxRate = null;
                }
            }
            finally
            {
                ResumeCalcTotals();
            }

            // Runs after the counter returns to its earlier value; it still does nothing if an
            // outer caller holds a suspension.
            CalcTotals();
        }

        private void OnProductChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            // Clearing the product returns here and leaves the previous description, tax and
            // prices in place.
            if (Product == null)
                return;

            SuspendCalcTotals();

            try
            {
                // TaxRate is set first because the price lookup below is passed the
                // TaxRatePercentage it produces; the product's rate goes through
                // EstimateTemplate.GetDefaultTaxRate before use.
                TaxRate = EstimateTemplate.GetDefaultTaxRate(Product.TaxRate);
                Description = Product.Description;
                UnitCost = Product.UnitCost;
                UnitPrice = ProductPriceHelper.GetProductPrice(Product, EstimateTemplate.PriceGroup,
                                                                          TaxRatePercentage,
                                                                          EstimateTemplate.TaxCalculationMethodId);
            }
            finally
            {
                ResumeCalcTotals();
            }

            CalcTotals();
        }

        private void OnWorkTypeChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            // Mirrors OnProductChanged for a work type, using WorkTypeRateHelper for the price;
            // clearing the work type likewise keeps the old values.
            if (WorkType == null)
                return;

            SuspendCalcTotals();

            try
            {
                TaxRate = EstimateTemplate.GetDefaultTaxRate(WorkType.TaxRate);
                Description = WorkType.Description;
                UnitCost = WorkType.UnitCost;
                UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(WorkType, EstimateTemplate.PriceGroup,
                                                                          TaxRatePercentage,
                                                                          EstimateTemplate.TaxCalculationMethodId);
            }
            finally
            {
                ResumeCalcTotals();
            }

            CalcTotals();
        }

        private void OnEstimateTemplateLineGroupChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            // Asks the template, if any, to recompute group totals only; the line's own figures do
            // not depend on its group.
            EstimateTemplate?.CalcGroupTotals();
        }

        private void OnSortEstimateTemplateBOMLines(IEnumerable<EstimateTemplateBOMLineEntity> estimateTemplateBOMLines, ref IEnumerable<EstimateTemplateBOMLineEntity> sortedEstimateTemplateBOMLines)
        {
            // OrderBy is stable, so children with equal SortOrder keep their entity-set order; the
            // ordering is deferred and reapplied on each enumeration.
            sortedEstimateTemplateBOMLines = estimateTemplateBOMLines.OrderBy(e => e.SortOrder);
        }
    }
}
