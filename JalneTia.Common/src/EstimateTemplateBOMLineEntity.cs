/*
 * Holds one bill-of-material line of an estimate template. The line's inputs are unit price, unit
 * cost, quantity and tax rate, and it derives Amount, Tax, CostAmount and GrossProfit from them.
 * Setting UnitCost, UnitPrice, Quantity, TaxRatePercentage or TaxRateDescription raises change
 * events and, while the entity is in a DomainContext and not in a copy, runs CalcTotals.
 * CalcTotals uses the parent template's tax calculation method and the parent line's discount,
 * then asks the parent line to recalculate. Navigation properties look up the template, line,
 * product and work type by key in the DomainContext on every read, and setting one of them writes
 * its foreign key. A counter lets callers suspend recalculation around a batch of edits.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia;

/// <summary>
/// A bill of material line in an estimate template
/// mapped to the EstimateTemplateBOMLine table in the database
/// </summary>
[Metadata(typeof(EstimateTemplateBOMLineEntityMetadata))]
public partial class EstimateTemplateBOMLineEntity : Entity
{
    /// <summary>
    /// Depth of nested SuspendCalcTotals calls. While it is nonzero, CalcTotals and
    /// UpdateEstimateLineTotals return at once. Each suspend must be matched by a ResumeCalcTotals
    /// before totals are computed again.
    /// </summary>
    private int                 _suspendCalcTotalCount;
    /// <summary>
    /// Backing field for TaxRate. Only the description and percentage copied from it carry
    /// JsonProperty and DataMember. OnLoaded rebuilds this field by matching those two values
    /// against the cached tax rates.
    /// </summary>
    private TaxRateEntity       _taxRate;

    /// <summary>
    /// The code for this item
    /// </summary>
    public string ItemCode
    {
        get
        {
            // A CostType of 1 shows the product code, or an empty string when no Product resolves,
            // for example while detached. A CostType of 2 shows the localized labour text, and any
            // other value shows the misc text.
            return CostType switch
            {
                1 => Product == null ? "" : Product.ProductCode,
                2 => AppStrings.Labour,
                _ => AppStrings.Misc
            };
        }
    }

    /// <summary>
    /// The quantity and price details
    /// </summary>
    public string QuantityAndPriceCaption =>
        QuantityHelper.Format(Quantity) +" @ "+ PriceHelper.Format(UnitPrice);

    /// <summary>
    /// The tax rate that is assigned to this bom line
    /// </summary>
    public TaxRateEntity TaxRate
    {
        get => _taxRate;
        // The field is set first, then the description and percentage are copied into the
        // persisted properties. Each of those setters can run CalcTotals, so one assignment may
        // recalculate twice. Passing null clears the description and sets the percentage to zero.
        set
        {
            // Assigning the same instance again returns without copying values or raising
            // notifications.
            if (_taxRate == value)
                return;
            _taxRate = value;
            if (value != null)
            {
                TaxRateDescription   = value.Description;
                TaxRatePercentage    = value.Rate;
            }
            else
            {
                TaxRateDescription   = null;
                TaxRatePercentage    = decimal.Zero;
            }

            // Raised only after the copied description and percentage, and any recalculation they
            // caused, are in place.
            RaisePropertyChanged("TaxRate");
        }
    }

    /// <summary>
    /// Called by the domain context once the entity has been loaded
    /// </summary>
    /// <param name="context">The domain context that the entity was loaded into</param>
    protected override void OnLoaded(DomainContext context)
    {
        // Get the tax rate from the cache, if not found then it may be "No Tax" or
        // "Pass Through", which are not in the cache, that's ok, we don't need it
        var taxRate = MellatraDomainContext.Default.TaxRates
                                          .FirstOrDefault(tr => tr.Description == TaxRateDescription &&
                                                                tr.Rate == TaxRatePercentage);
        // When no cached rate matches, _taxRate stays null but TaxRateDescription and
        // TaxRatePercentage keep their loaded values. Totals are still calculated from the loaded
        // percentage.
        if (taxRate == null)
            return;

        // Writes the field directly, so the only event raised is the TaxRate notification. The
        // description and percentage already equal the found rate's values.
        _taxRate = taxRate;
        RaisePropertyChanged("TaxRate");
    }

    #region Calc Totals

    /// <summary>
    /// Suspends the calculation of all totals
    /// </summary>
    public void SuspendCalcTotals()
    {
        // Nested calls are allowed: two SuspendCalcTotals calls need two ResumeCalcTotals calls
        // before totals are calculated again.
        _suspendCalcTotalCount++;
    }

    /// <summary>
    /// Resumes the calculation of totals
    /// </summary>
    public void ResumeCalcTotals()
    {
        // Resuming does not recalculate. Changes made while suspended show up only at the next
        // CalcTotals call after the count returns to zero.
        _suspendCalcTotalCount--;
    }

    /// <summary>
    /// Calculate line totals
    /// </summary>
    public void CalcTotals()
    {
        if (_suspendCalcTotalCount != 0)
            return;
        // Don't calculate until we are loaded because this takes into consideration values
        // from the parent estimate that is hooked up to this line t the database,
        // when this line is being initially loaded from the database, we don't have the
        // parent estimate yet, so don't do calcs
        if (EstimateTemplate == null)
            return;

        // These four steps must stay in this order. Tax and GrossProfit read the new Amount, and
        // GrossProfit also reads the new CostAmount. Each setter raises its change events only
        // when the value differs.
        Amount       = CalculateAmountWithDiscount();
        Tax          = CalculateTaxForDiscountedAmount();
        CostAmount   = CalculateCostAmount();
        GrossProfit  = GetProfitTaxExclusive();

        // Runs after all four fields are set, so the parent line reads this line's final values.
        UpdateEstimateLineTotals();
    }

    /// <summary>
    /// Rounds UnitCost times Quantity once. It is public and checks neither the suspend count nor
    /// the parent template, so it can be called on its own.
    /// </summary>
    public decimal CalculateCostAmount()
    {
        return CurrencyHelper.Round(UnitCost * Quantity);
    }

    /// <summary>
    /// Revenue without tax minus cost. For example, if Amount is 110 and RemoveTax returns 100, a
    /// CostAmount of 60 gives a profit of 40. CostAmount must already be set by CalcTotals.
    /// </summary>
    private decimal GetProfitTaxExclusive()
    {
        var profit = GetAmountExcludingTax() - CostAmount;

        return profit;
    }

    private decimal GetAmountExcludingTax()
    {
        // The null-forgiving operator relies on CalcTotals having returned early when
        // EstimateTemplate is null. Calling this from any other path without a parent template
        // throws a NullReferenceException.
        return TaxHelper.RemoveTax(Amount, TaxRatePercentage, EstimateTemplate!.TaxCalculationMethodId);
    }

    private decimal CalculateTaxForDiscountedAmount()
    {
        // Tax is taken on the discounted Amount, not on the base amount. The template's tax
        // calculation method decides how the rate is applied.
        return TaxHelper.CalculateTax(Amount, TaxRatePercentage, EstimateTemplate!.TaxCalculationMethodId);
    }

    private decimal CalculateAmountWithDiscount()
    {
        // Rounds twice, once on the base amount and again after the discount. For example, a
        // UnitPrice of 9.99 and a Quantity of 3 give a base of 29.97. A DiscountPercentage of 0.1
        // gives a multiplier of 0.9, so the product is 26.973 before the second rounding.
        var amountWithDiscount = CurrencyHelper.Round(GetRoundedBaseAmount() * GetDiscountPercentage());

        return amountWithDiscount;
    }

    private decimal GetDiscountPercentage()
    {
        // DiscountPercentage is a fraction, so 0.1 means 10% off and yields a multiplier of 0.9.
        // A line with no parent line has no discount, so the multiplier is 1.
        var discountPercentage = 1.0m - (EstimateTemplateLine?.DiscountPercentage ?? 0m);

        return discountPercentage;
    }

    private decimal GetRoundedBaseAmount()
    {
        // Rounded before the discount multiplier is applied, so the discount works on a currency
        // value.
        var amount = CurrencyHelper.Round(UnitPrice * Quantity);

        return amount;
    }

    private void UpdateEstimateLineTotals()
    {
        if (_suspendCalcTotalCount != 0)
            return;
        // A line with no parent template line skips this step. Otherwise the parent line
        // recalculates using this line's updated values.
        EstimateTemplateLine?.CalcTotals();
    }

    /// <summary>
    /// Gets the price for the current product and sets it as the unit price
    /// </summary>
    public void RefreshUnitPrice()
    {
        // Only Product and Labour lines get a new price. Other cost types keep their UnitPrice,
        // but totals are still recalculated. The tax rate is passed into the lookup, so it should
        // be set before refreshing the price. Product or WorkType, and EstimateTemplate, must
        // resolve or the dereferences throw.
        switch (CostType)
        {
            case (int)BOMComponentCostType.Product:
                // The UnitPrice setter may already run CalcTotals when the price changes. The
                // explicit call below also covers the case where the price is unchanged.
                UnitPrice = ProductPriceHelper.GetProductPrice(Product!, EstimateTemplate!.PriceGroup,
                                                               TaxRatePercentage, EstimateTemplate!.TaxCalculationMethodId);
                break;
            
            case (int)BOMComponentCostType.Labour:
                UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(WorkType!, EstimateTemplate!.PriceGroup,
                                                               TaxRatePercentage, EstimateTemplate!.TaxCalculationMethodId);
                break;
        }

        // Recalculates even when the price did not change, so totals always reflect the current
        // inputs.
        CalcTotals();
    }

    /// <summary>
    /// Gets the cost for the current product and sets it as the unit cost
    /// </summary>
    public void RefreshUnitCost()
    {
        // Misc lines keep their current UnitCost. Product and Labour lines copy the cost from the
        // resolved Product or WorkType, which must not be null.
        switch (CostType)
        {
            case (int)BOMComponentCostType.Product:
                UnitCost = Product!.UnitCost;
                break;
            
            case (int)BOMComponentCostType.Labour:
                UnitCost = WorkType!.UnitCost;
                break;
        }

        CalcTotals();
    }

    /// <summary>
    /// Set the tax rate to the default for the current bom line type
    /// </summary>
    public void SetToDefaultTax()
    {
        // Labour lines use the work type's rate, Product lines the product's rate, and Misc lines
        // the system default. Any other CostType leaves TaxRate as it was.
        switch (CostType)
        {
            case (int)BOMComponentCostType.Labour: 
                TaxRate = WorkType!.TaxRate;
                break;
            
            case (int)BOMComponentCostType.Product: 
                TaxRate = Product!.TaxRate;
                break;
                
            case (int)BOMComponentCostType.Misc: 
                TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
                break;
        }

        // The TaxRate setter recalculates only when the description or percentage actually
        // changes. This call makes sure totals are recalculated either way.
        CalcTotals();
    }
    
    /// <summary>
    /// Sets TaxRate to the system's designated no-tax rate, then recalculates the totals. The
    /// recalculation runs even if the rate was already in place.
    /// </summary>
    public void SetToNoTax()
    {
        TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
        CalcTotals();
    }

    #endregion
        #region Basic Members

            /// <summary>
            /// Gets the value of the unique key for the entity
            /// </summary>
            public override object Key { get { return Id; } }

            /// <summary>
            /// Reference to related EstimateTemplate 
            /// </summary>
            [JsonProperty]
            [DataMember]
            public Guid EstimateTemplateId
            {
                get { return _estimateTemplateId; }
                set
                {
                    // Both parents are looked up before the key changes, because the old key is
                    // lost once _estimateTemplateId is assigned. Changing events go out for this
                    // entity, its navigation property and both parents' line collections, followed
                    // by the matching changed events in the same order. Detached entities skip the
                    // parent notifications, and changing the template does not recalculate totals.
                    if (_estimateTemplateId == value) 
                        return;
                    var oldParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), _estimateTemplateId);
                    var newParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), value);
                    RaisePropertyChanging("EstimateTemplateId");
                    RaisePropertyChanging("EstimateTemplate");
                    oldParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    _estimateTemplateId = value;
                    RaisePropertyChanged("EstimateTemplateId");
                    RaisePropertyChanged("EstimateTemplate");
                    oldParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                }
            }

            private Guid _estimateTemplateId;

            /// <summary>
            /// Uniquely identifies the EstimateTemplateBOMLine 
            /// </summary>
            [JsonProperty]
            [DataMember]
            public Guid Id
            {
                get { return _id; }
                set
                {
                    if (_id == value) 
                        return;
                    // The key cannot change once the entity is in a DomainContext, because the
                    // context finds entities by this key.
                    if (DomainContext != null)
                        throw new Exception(KeyPropertyChangeError);
                    RaisePropertyChanging("Id");
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }

            private Guid _id;

            /// <summary>
            /// The cost type of the line
            /// </summary>
            [JsonProperty]
            [DataMember]
            public int CostType
            {
                get { return _costType; }
                set
                {
                    // Changing the cost type leaves UnitPrice, UnitCost and TaxRate as they were.
                    // ItemCode, the Refresh methods and SetToDefaultTax read the new value.
                    if (_costType == value) 
                        return;
                    RaisePropertyChanging("CostType");
                    _costType = value;
                    RaisePropertyChanged("CostType");
                }
            }

            private int _costType;

            /// <summary>
            /// A description of the product
            /// </summary>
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

            private string _description;

            /// <summary>
            /// The unit cost
            /// </summary>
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
                    // The hook runs after the changed event, so listeners see the new cost before
                    // totals move.
                    OnUnitCostChanged();
                }
            }

            private decimal _unitCost;

            /// <summary>
            /// The unit price (inclusive or exclusive depending on tax inclusive flag)
            /// </summary>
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
                    // The hook updates the caption and then the totals.
                    OnUnitPriceChanged();
                }
            }

            private decimal _unitPrice;

            /// <summary>
            /// The quantity
            /// </summary>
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
                    // The hook updates the caption and then the totals.
                    OnQuantityChanged();
                }
            }

            private decimal _quantity;

            /// <summary>
            /// The tax rate percentage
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
                    // The TaxRate setter also reaches this hook when it copies a new rate in.
                    OnTaxRatePercentageChanged();
                }
            }

            private decimal _taxRatePercentage;

            /// <summary>
            /// The tax rate description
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
                    // The description hook also recalculates, even though the calculations read
                    // only the percentage.
                    OnTaxRateDescriptionChanged();
                }
            }

            private string _taxRateDescription;

            /// <summary>
            /// Total Tax
            /// </summary>
            [JsonProperty]
            [DataMember]
            public decimal Tax
            {
                get { return _tax; }
                set
                {
                    // Tax is a derived value that CalcTotals overwrites. Its setter triggers no
                    // recalculation.
                    if (_tax == value) 
                        return;
                    RaisePropertyChanging("Tax");
                    _tax = value;
                    RaisePropertyChanged("Tax");
                }
            }

            private decimal _tax;

            /// <summary>
            /// The total monetary amount for this line, including any discounts,
            /// inclusive of tax if the tax inclusive flag is true
            /// </summary>
            [JsonProperty]
            [DataMember]
            public decimal Amount
            {
                get { return _amount; }
                set
                {
                    // Amount is derived in the same way. Tax and GrossProfit are computed from it
                    // inside CalcTotals.
                    if (_amount == value) 
                        return;
                    RaisePropertyChanging("Amount");
                    _amount = value;
                    RaisePropertyChanged("Amount");
                }
            }

            private decimal _amount;

            /// <summary>
            /// The total cost for this line
            /// </summary>
            [JsonProperty]
            [DataMember]
            public decimal CostAmount
            {
                get { return _costAmount; }
                set
                {
                    // CostAmount must be set before GrossProfit within CalcTotals, because
                    // GrossProfit reads it.
                    if (_costAmount == value) 
                        return;
                    RaisePropertyChanging("CostAmount");
                    _costAmount = value;
                    RaisePropertyChanged("CostAmount");
                }
            }

            private decimal _costAmount;

            /// <summary>
            /// The profit for this line, the amount is excluding tax if the tax inclusive flag is true
            /// </summary>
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

            private decimal _grossProfit;

            /// <summary>
            /// Uniquely identifies the line within the sorted lines collection
            /// </summary>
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

            private int _sortOrder;

            /// <summary>
            /// Reference to EstimateTemplateLine
            /// </summary>
            [JsonProperty]
            [DataMember]
            public Guid EstimateTemplateLineId
            {
                get { return _estimateTemplateLineId; }
                set
                {
                    // Follows the same notification pattern as EstimateTemplateId. This parent
                    // line supplies the discount, but changing it does not recalculate totals by
                    // itself.
                    if (_estimateTemplateLineId == value) 
                        return;
                    var oldParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateLineEntity), _estimateTemplateLineId);
                    var newParent = DomainContext?.FindEntityByKey(typeof(EstimateTemplateLineEntity), value);
                    RaisePropertyChanging("EstimateTemplateLineId");
                    RaisePropertyChanging("EstimateTemplateLine");
                    oldParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    _estimateTemplateLineId = value;
                    RaisePropertyChanged("EstimateTemplateLineId");
                    RaisePropertyChanged("EstimateTemplateLine");
                    oldParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                }
            }

            private Guid _estimateTemplateLineId;

            /// <summary>
            /// Reference to a product
            /// </summary>
            [JsonProperty]
            [DataMember]
            public Guid? ProductId
            {
                get { return _productId; }
                set
                {
                    // With a nullable key, FindEntityByKey is called with null for an unset side.
                    // Changing the product does not refresh the price, cost or tax.
                    if (_productId == value) 
                        return;
                    var oldParent = DomainContext?.FindEntityByKey(typeof(ProductEntity), _productId);
                    var newParent = DomainContext?.FindEntityByKey(typeof(ProductEntity), value);
                    RaisePropertyChanging("ProductId");
                    RaisePropertyChanging("Product");
                    oldParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    _productId = value;
                    RaisePropertyChanged("ProductId");
                    RaisePropertyChanged("Product");
                    oldParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                }
            }

            private Guid? _productId;

            /// <summary>
            /// Reference to a work type
            /// </summary>
            [JsonProperty]
            [DataMember]
            public Guid? WorkTypeId
            {
                get { return _workTypeId; }
                set
                {
                    // Follows the same pattern for the work type, which supplies the price, cost
                    // and tax for Labour lines.
                    if (_workTypeId == value) 
                        return;
                    var oldParent = DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), _workTypeId);
                    var newParent = DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), value);
                    RaisePropertyChanging("WorkTypeId");
                    RaisePropertyChanging("WorkType");
                    oldParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanging("EstimateTemplateBOMLines");
                    _workTypeId = value;
                    RaisePropertyChanged("WorkTypeId");
                    RaisePropertyChanged("WorkType");
                    oldParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                    newParent?.RaisePropertyChanged("EstimateTemplateBOMLines");
                }
            }

            private Guid? _workTypeId;
        #endregion
        #region Navigation Properties

            /// <summary>
            /// EF "single" navigation property for the EstimateTemplate property
            /// </summary>
            public EstimateTemplateEntity EstimateTemplate
            { 
                get 
                {
                    // Looked up in the DomainContext on every read, with nothing cached. It
                    // returns null when the entity is detached or the key is Guid.Empty, and
                    // CalcTotals depends on that null to skip calculation.
                    if (DomainContext == null || EstimateTemplateId == default(Guid))
                        return null;
                    else
                        return DomainContext.FindEntityByEntityKey<EstimateTemplateEntity>(new EntityKey(typeof(EstimateTemplateEntity), EstimateTemplateId));
                }
                set
                {
                    if (EstimateTemplate == value) 
                        return;
                    if (value != null)
                    {
                        // Both entities must belong to the same DomainContext, because the key is
                        // looked up only there. Otherwise an exception is thrown before anything
                        // changes.
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                            throw new Exception(NavigationPropertyDomainContextError);
                        // Relies on the template's Key being its Guid id.
                        EstimateTemplateId = (Guid)value.Key;
                    }
                    else
                    {
                        // Clears the reference by setting the empty Guid, which makes the getter
                        // return null.
                        EstimateTemplateId = default(Guid);
                    }
                    RaisePropertyChanged("EstimateTemplate");
                }
            }

            /// <summary>
            /// EF "single" navigation property for the EstimateTemplateLine property
            /// </summary>
            public EstimateTemplateLineEntity EstimateTemplateLine
            { 
                get 
                {
                    // Returns null while detached or unassigned. GetDiscountPercentage then
                    // applies no discount.
                    if (DomainContext == null || EstimateTemplateLineId == default(Guid))
                        return null;
                    else
                        return DomainContext.FindEntityByEntityKey<EstimateTemplateLineEntity>(new EntityKey(typeof(EstimateTemplateLineEntity), EstimateTemplateLineId));
                }
                set
                {
                    if (EstimateTemplateLine == value) 
                        return;
                    if (value != null)
                    {
                        // The same rule applies: the parent line must share this entity's
                        // DomainContext.
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                            throw new Exception(NavigationPropertyDomainContextError);
                        EstimateTemplateLineId = (Guid)value.Key;
                    }
                    else
                    {
                        EstimateTemplateLineId = default(Guid);
                    }
                    RaisePropertyChanged("EstimateTemplateLine");
                }
            }

            /// <summary>
            /// EF "single" navigation property for the Product property
            /// </summary>
            public ProductEntity Product
            { 
                get 
                {
                    // Only a null ProductId counts as no product. Any Guid value is looked up in
                    // the context.
                    if (DomainContext == null || !ProductId.HasValue)
                        return null;
                    else
                        return DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), ProductId));
                }
                set
                {
                    if (Product == value) 
                        return;
                    if (value != null)
                    {
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                            throw new Exception(NavigationPropertyDomainContextError);
                        ProductId = (Guid?)value.Key;
                    }
                    else
                    {
                        // default(Guid?) is null, so the getter returns null afterward.
                        ProductId = default(Guid?);
                    }
                    RaisePropertyChanged("Product");
                }
            }

            /// <summary>
            /// EF "single" navigation property for the WorkType property
            /// </summary>
            public WorkTypeEntity WorkType
            { 
                get 
                {
                    // A Labour line needs this to resolve for RefreshUnitPrice, RefreshUnitCost
                    // and SetToDefaultTax.
                    if (DomainContext == null || !WorkTypeId.HasValue)
                        return null;
                    else
                        return DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), WorkTypeId));
                }
                set
                {
                    if (WorkType == value) 
                        return;
                    if (value != null)
                    {
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                            throw new Exception(NavigationPropertyDomainContextError);
                        WorkTypeId = (Guid?)value.Key;
                    }
                    else
                    {
                        WorkTypeId = default(Guid?);
                    }
                    RaisePropertyChanged("WorkType");
                }
            }
        #endregion
        #region Private Methods

            /// <summary>
            /// Called when the object graph is loaded.
            /// </summary>
            /// <param name="context">DomainContext that is raising parent collection change notifications</param>
            protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
            {
                // After a graph loads, each parent's EstimateTemplateBOMLines collection is
                // notified using the raw key fields. The nullable product and work type ids are
                // passed as they stand.
                RaiseParentCollectionChanged(context, _estimateTemplateId, typeof(EstimateTemplateEntity), "EstimateTemplateBOMLines");
                RaiseParentCollectionChanged(context, _estimateTemplateLineId, typeof(EstimateTemplateLineEntity), "EstimateTemplateBOMLines");
                RaiseParentCollectionChanged(context, _productId, typeof(ProductEntity), "EstimateTemplateBOMLines");
                RaiseParentCollectionChanged(context, _workTypeId, typeof(WorkTypeEntity), "EstimateTemplateBOMLines");
            }

        private void OnUnitCostChanged()
        {
            // Skipped while detached or during a copy, so fields assigned one at a time never
            // calculate from partly filled values. Totals then depend on a later CalcTotals call.
            if (DomainContext == null || InCopyOperation) 
                return;
            CalcTotals();
        }

        private void OnUnitPriceChanged()
        {
            if (DomainContext == null || InCopyOperation) 
                return;
            // The caption combines Quantity and UnitPrice, so a change to either must raise this
            // event.
            RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }

        private void OnQuantityChanged()
        {
            if (DomainContext == null || InCopyOperation) 
                return;
            // Same as the price hook: the caption is refreshed, then the totals.
            RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }

        private void OnTaxRatePercentageChanged()
        {
            if (DomainContext == null || InCopyOperation) 
                return;
            // A new percentage changes Tax, and GrossProfit through RemoveTax, so totals are
            // recalculated.
            CalcTotals();
        }

        private void OnTaxRateDescriptionChanged()
        {
            // Skipped on the same conditions as the other hooks. A TaxRate assignment that changes
            // both description and percentage reaches two hooks and recalculates twice.
            if (DomainContext == null || InCopyOperation) 
                return;
            CalcTotals();
        }
        #endregion

}
