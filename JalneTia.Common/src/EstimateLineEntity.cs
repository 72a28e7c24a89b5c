/*
 * Holds one line of an estimate and keeps its money figures in step with its inputs. Setting an
 * input property (cost type, unit cost, unit price, quantity, discount, tax rate, or a product,
 * work type or BOM link) runs a change hook, and the hook calls CalcTotals. CalcTotals derives
 * amount, discount, tax, cost and gross profit, then asks the owning estimate to total again. A
 * BOM line builds its own child BOM lines and rolls their figures up into its unit cost, unit
 * price and tax. A counter suspends recalculation while several inputs change together, so the
 * totals run once at the end. Foreign-key setters also notify the old and new parent so their
 * EstimateLines views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;
namespace JalneTia
{
  /// <summary>
  /// Validation for Description comes from the nested metadata class below, plus a custom validator
  /// type that is named here but not defined in this code.
  /// </summary>
  [Metadata(typeof(EstimateLineEntity.EstimateLineEntityMetadata))]
  [CustomValidator(typeof(EstimateLineEntityValidator), "Validate")]
  public class EstimateLineEntity : Entity
  {
    /// <summary>
    /// Carries the attributes applied to Description: a value is required and its length is limited
    /// to 1000.
    /// </summary>
    public class EstimateLineEntityMetadata
    {
            [ValueRequired]
            [Length(1000)]
            [Description(typeof(AppStrings), "Description")]
            public string Description { get; set; }

    }
    /// <summary>
    /// Nesting depth of SuspendCalcTotals calls; CalcTotals does nothing unless this is zero, so
    /// every suspend must be matched by exactly one resume.
    /// </summary>
    private int _suspendCalcTotalCount;
    /// <summary>
    /// Not serialized; it is rebuilt in OnLoaded by matching TaxRateDescription and
    /// TaxRatePercentage against the known tax rates.
    /// </summary>
    private TaxRateEntity _taxRate;
    private System.Guid _EstimateId;
    private System.Guid _Id;
    private int _CostType;
    private string _Description;
    private decimal _UnitCost;
    private decimal _UnitPrice;
    private decimal _UnitDiscount;
    private decimal _Quantity;
    private decimal _DiscountPercentage;
    private decimal _TaxRatePercentage;
    private string _TaxRateDescription;
    private decimal _Tax;
    private decimal _Amount;
    private decimal _DiscountAmount;
    private decimal _CostAmount;
    private decimal _GrossProfit;
    private int _SortOrder;
    private Nullable<System.Guid> _BOMId;
    private Nullable<System.Guid> _EstimateLineGroupId;
    private Nullable<System.Guid> _ProductId;
    private Nullable<System.Guid> _WorkTypeId;

    /// <summary>
    /// The entity key is the line's own Guid, which the InvoiceLines and EstimateBOMLines filters
    /// cast back to Guid.
    /// </summary>
    public override object Key { get { return this.Id; } }

    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public System.Guid EstimateId
    {
      get { return _EstimateId; }
      // The old and new parents are looked up before the field is overwritten, because the old key
      // is needed to find the old parent. Both parents then get changing and changed notices for
      // EstimateLines around the update, so views bound to either collection refresh.
      set
      {
        if (_EstimateId == value)
          return;
        Entity oldParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), _EstimateId) : null);
        Entity newParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), value) : null);
        RaisePropertyChanging("EstimateId");
        RaisePropertyChanging("Estimate");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanging("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanging("EstimateLines");
        }
        _EstimateId = value;
        RaisePropertyChanged("EstimateId");
        RaisePropertyChanged("Estimate");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanged("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanged("EstimateLines");
        }
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public System.Guid Id
    {
      get { return _Id; }
      set
      {
        // Setting the same value is a no-op. Any other change is refused once the entity is
        // attached to a DomainContext, because the context finds entities by this key.
        if (_Id == value)
          return;
        if (this.DomainContext != null)
          throw new Exception(KeyPropertyChangeError);
        RaisePropertyChanging("Id");
        _Id = value;
        RaisePropertyChanged("Id");
      }
    }

    public bool IsBOM
    {
        get
        {
            return this.CostType == EstimateLineCostType.BOM;
        }
    }

    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public int CostType
    {
      get { return _CostType; }
      // Raises IsBOM and ItemCode through OnCostTypeChanged because both are derived from the cost
      // type.
      set
      {
        if (_CostType == value)
          return;
        RaisePropertyChanging("CostType");
        _CostType = value;
        RaisePropertyChanged("CostType");
        this.OnCostTypeChanged();
      }
    }

    public string ItemCode
    {
        get
        {
            return GetCostTypeItemCode();
        }
    }

    /// <summary>
    /// Description is the only property with metadata attributes; its setter triggers no
    /// recalculation.
    /// </summary>
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public string Description
    {
      get { return _Description; }
      set
      {
        if (_Description == value)
          return;
        RaisePropertyChanging("Description");
        _Description = value;
        RaisePropertyChanged("Description");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal UnitCost
    {
      get { return _UnitCost; }
      // A change recalculates the totals through OnUnitCostChanged, unless the line is detached or
      // being copied.
      set
      {
        if (_UnitCost == value)
          return;
        RaisePropertyChanging("UnitCost");
        _UnitCost = value;
        RaisePropertyChanged("UnitCost");
        this.OnUnitCostChanged();
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal UnitPrice
    {
      get { return _UnitPrice; }
      // Besides recalculating totals, also refreshes QuantityAndPriceCaption, which displays the
      // unit price.
      set
      {
        if (_UnitPrice == value)
          return;
        RaisePropertyChanging("UnitPrice");
        _UnitPrice = value;
        RaisePropertyChanged("UnitPrice");
        this.OnUnitPriceChanged();
      }
    }
    /// <summary>
    /// Normally written by CalcTotals as DiscountAmount divided by Quantity, not entered directly.
    /// </summary>
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal UnitDiscount
    {
      get { return _UnitDiscount; }
      set
      {
        if (_UnitDiscount == value)
          return;
        RaisePropertyChanging("UnitDiscount");
        _UnitDiscount = value;
        RaisePropertyChanged("UnitDiscount");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal Quantity
    {
      get { return _Quantity; }
      set
      {
        // Quantity feeds the base amount, the cost amount and the caption, so a change re-raises
        // the caption and recalculates.
        if (_Quantity == value)
          return;
        RaisePropertyChanging("Quantity");
        _Quantity = value;
        RaisePropertyChanged("Quantity");
        this.OnQuantityChanged();
      }
    }
    /// <summary>
    /// Stored as a fraction, not a percentage: 0.1 means 10% off, which is why the caption
    /// multiplies it by 100.
    /// </summary>
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal DiscountPercentage
    {
      get { return _DiscountPercentage; }
      set
      {
        if (_DiscountPercentage == value)
          return;
        RaisePropertyChanging("DiscountPercentage");
        _DiscountPercentage = value;
        RaisePropertyChanged("DiscountPercentage");
        this.OnDiscountPercentageChanged();
      }
    }
    /// <summary>
    /// Normally written together with TaxRateDescription by the TaxRate setter, which suspends
    /// totals so both land before one recalculation.
    /// </summary>
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal TaxRatePercentage
    {
      get { return _TaxRatePercentage; }
      set
      {
        if (_TaxRatePercentage == value)
          return;
        RaisePropertyChanging("TaxRatePercentage");
        _TaxRatePercentage = value;
        RaisePropertyChanged("TaxRatePercentage");
        this.OnTaxRatePercentageChanged();
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public string TaxRateDescription
    {
      get { return _TaxRateDescription; }
      set
      {
        if (_TaxRateDescription == value)
          return;
        RaisePropertyChanging("TaxRateDescription");
        _TaxRateDescription = value;
        RaisePropertyChanged("TaxRateDescription");
        this.OnTaxRateDescriptionChanged();
      }
    }
    /// <summary>
    /// Tax, Amount, DiscountAmount, CostAmount and GrossProfit are outputs of CalcTotals; their
    /// setters only raise notifications.
    /// </summary>
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal Tax
    {
      get { return _Tax; }
      set
      {
        if (_Tax == value)
          return;
        RaisePropertyChanging("Tax");
        _Tax = value;
        RaisePropertyChanged("Tax");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal Amount
    {
      get { return _Amount; }
      set
      {
        if (_Amount == value)
          return;
        RaisePropertyChanging("Amount");
        _Amount = value;
        RaisePropertyChanged("Amount");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal DiscountAmount
    {
      get { return _DiscountAmount; }
      set
      {
        if (_DiscountAmount == value)
          return;
        RaisePropertyChanging("DiscountAmount");
        _DiscountAmount = value;
        RaisePropertyChanged("DiscountAmount");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal CostAmount
    {
      get { return _CostAmount; }
      set
      {
        if (_CostAmount == value)
          return;
        RaisePropertyChanging("CostAmount");
        _CostAmount = value;
        RaisePropertyChanged("CostAmount");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public decimal GrossProfit
    {
      get { return _GrossProfit; }
      set
      {
        if (_GrossProfit == value)
          return;
        RaisePropertyChanging("GrossProfit");
        _GrossProfit = value;
        RaisePropertyChanged("GrossProfit");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public int SortOrder
    {
      get { return _SortOrder; }
      set
      {
        if (_SortOrder == value)
          return;
        RaisePropertyChanging("SortOrder");
        _SortOrder = value;
        RaisePropertyChanged("SortOrder");
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public Nullable<System.Guid> BOMId
    {
      get { return _BOMId; }
      set
      {
        // Returns early when both values are null, or when both hold the same Guid. Any other
        // change, including null to a value, goes on to notify the parents.
        if ((this._BOMId.HasValue == value.HasValue && (!this._BOMId.HasValue || (this._BOMId.GetValueOrDefault()==value.GetValueOrDefault())))) return;
        Entity oldParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(BOMEntity), _BOMId) : null);
        Entity newParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(BOMEntity), value) : null);
        RaisePropertyChanging("BOMId");
        RaisePropertyChanging("BOM");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanging("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanging("EstimateLines");
        }
        _BOMId = value;
        RaisePropertyChanged("BOMId");
        RaisePropertyChanged("BOM");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanged("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanged("EstimateLines");
        }
        // Runs after the key is stored and notices are raised; OnBOMChanged rebuilds the child BOM
        // lines from the newly linked BOM.
        this.OnBOMChanged();
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public Nullable<System.Guid> EstimateLineGroupId
    {
      get { return _EstimateLineGroupId; }
      set
      {
        // Same equality test as BOMId. Moving a line between groups notifies both groups, then
        // asks the estimate to total its groups again.
        if ((this._EstimateLineGroupId.HasValue == value.HasValue && (!this._EstimateLineGroupId.HasValue || (this._EstimateLineGroupId.GetValueOrDefault()==value.GetValueOrDefault())))) return;
        Entity oldParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateLineGroupEntity), _EstimateLineGroupId) : null);
        Entity newParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateLineGroupEntity), value) : null);
        RaisePropertyChanging("EstimateLineGroupId");
        RaisePropertyChanging("EstimateLineGroup");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanging("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanging("EstimateLines");
        }
        _EstimateLineGroupId = value;
        RaisePropertyChanged("EstimateLineGroupId");
        RaisePropertyChanged("EstimateLineGroup");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanged("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanged("EstimateLines");
        }
        this.OnEstimateLineGroupChanged();
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public Nullable<System.Guid> ProductId
    {
      get { return _ProductId; }
      set
      {
        // Same pattern as BOMId; OnProductChanged then copies the product's tax rate, description,
        // cost and price onto the line.
        if ((this._ProductId.HasValue == value.HasValue && (!this._ProductId.HasValue || (this._ProductId.GetValueOrDefault()==value.GetValueOrDefault())))) return;
        Entity oldParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(ProductEntity), _ProductId) : null);
        Entity newParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(ProductEntity), value) : null);
        RaisePropertyChanging("ProductId");
        RaisePropertyChanging("Product");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanging("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanging("EstimateLines");
        }
        _ProductId = value;
        RaisePropertyChanged("ProductId");
        RaisePropertyChanged("Product");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanged("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanged("EstimateLines");
        }
        this.OnProductChanged();
      }
    }
    [JsonProperty]
    [System.Runtime.Serialization.DataMember]
    public Nullable<System.Guid> WorkTypeId
    {
      get { return _WorkTypeId; }
      set
      {
        // Same pattern as ProductId, but for labour lines linked to a work type.
        if ((this._WorkTypeId.HasValue == value.HasValue && (!this._WorkTypeId.HasValue || (this._WorkTypeId.GetValueOrDefault()==value.GetValueOrDefault())))) return;
        Entity oldParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), _WorkTypeId) : null);
        Entity newParent = (this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value) : null);
        RaisePropertyChanging("WorkTypeId");
        RaisePropertyChanging("WorkType");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanging("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanging("EstimateLines");
        }
        _WorkTypeId = value;
        RaisePropertyChanged("WorkTypeId");
        RaisePropertyChanged("WorkType");
		if (oldParent != null)
        {
          oldParent.RaisePropertyChanged("EstimateLines");
        }
		if (newParent != null)
        {
          newParent.RaisePropertyChanged("EstimateLines");
        }
        this.OnWorkTypeChanged();
      }
    }
    public BOMEntity BOM
    {
      get
      {
        // No lookup is possible without a context or a key, so null is returned in either case.
        if (this.DomainContext == null || !this.BOMId.HasValue)
          return null;
        return this.DomainContext.FindEntityByEntityKey<BOMEntity>(new EntityKey(typeof(BOMEntity), this.BOMId));
      }
      set
      {
        // Compares with the current resolved BOM so an unchanged link raises no notices. A
        // non-null value must belong to this entity's context, by reference, or an exception is
        // thrown. Its key is converted through ToString and Guid.Parse into BOMId, and null clears
        // the link.
        if (this.BOM == value)
          return;
        if (value != null)
        {
          if ((value.DomainContext == null || this.DomainContext == null || !object.ReferenceEquals(value.DomainContext,  this.DomainContext)))
            throw new Exception(NavigationPropertyDomainContextError);
          this.BOMId = (value.Key == null ? (System.Guid?)null : System.Guid.Parse(value.Key.ToString()));
        }
        else
          this.BOMId = new Nullable<System.Guid>();
        RaisePropertyChanged("BOM");
      }
    }
	
    public EstimateEntity Estimate
    {
      get
      {
        // EstimateId is not nullable, so Guid.Empty is treated as having no estimate.
        if (this.DomainContext == null || this.EstimateId == default(System.Guid))
          return null;
        return this.DomainContext.FindEntityByEntityKey<EstimateEntity>(new EntityKey(typeof(EstimateEntity), this.EstimateId));
      }
      set
      {
        // Unlike the nullable links, the key is parsed without a null check, and clearing sets
        // EstimateId to Guid.Empty.
        if (this.Estimate == value)
          return;
        if (value != null)
        {
          if ((value.DomainContext == null || this.DomainContext == null || !object.ReferenceEquals(value.DomainContext,  this.DomainContext)))
            throw new Exception(NavigationPropertyDomainContextError);
          this.EstimateId = System.Guid.Parse(value.Key.ToString());
        }
        else
          this.EstimateId = default(System.Guid);
        RaisePropertyChanged("Estimate");
      }
    }
    public ProductEntity Product
    {
      get
      {
        if (this.DomainContext == null || !this.ProductId.HasValue)
          return null;
        return this.DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), this.ProductId));
      }
      set
      {
        // Assigning through BOMId or ProductId means the foreign-key setter's change hook runs;
        // here that is OnProductChanged.
        if (this.Product == value)
          return;
        if (value != null)
        {
          if ((value.DomainContext == null || this.DomainContext == null || !object.ReferenceEquals(value.DomainContext,  this.DomainContext)))
            throw new Exception(NavigationPropertyDomainContextError);
          this.ProductId = (value.Key == null ? (System.Guid?)null : System.Guid.Parse(value.Key.ToString()));
        }
        else
          this.ProductId = new Nullable<System.Guid>();
        RaisePropertyChanged("Product");
      }
    }
    public WorkTypeEntity WorkType
    {
      get
      {
        if (this.DomainContext == null || !this.WorkTypeId.HasValue)
          return null;
        return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), this.WorkTypeId));
      }
      set
      {
        // Same rules as Product; assigning WorkTypeId runs OnWorkTypeChanged.
        if (this.WorkType == value)
          return;
        if (value != null)
        {
          if ((value.DomainContext == null || this.DomainContext == null || !object.ReferenceEquals(value.DomainContext,  this.DomainContext)))
            throw new Exception(NavigationPropertyDomainContextError);
          this.WorkTypeId = (value.Key == null ? (System.Guid?)null : System.Guid.Parse(value.Key.ToString()));
        }
        else
          this.WorkTypeId = new Nullable<System.Guid>();
        RaisePropertyChanged("WorkType");
      }
    }
    public EstimateLineGroupEntity EstimateLineGroup
    {
      get
      {
        if (this.DomainContext == null || !this.EstimateLineGroupId.HasValue)
          return null;
        return this.DomainContext.FindEntityByEntityKey<EstimateLineGroupEntity>(new EntityKey(typeof(EstimateLineGroupEntity), this.EstimateLineGroupId));
      }
      set
      {
        // Same rules as Product; assigning EstimateLineGroupId recalculates the estimate's group
        // totals.
        if (this.EstimateLineGroup == value)
          return;
        if (value != null)
        {
          if ((value.DomainContext == null || this.DomainContext == null || !object.ReferenceEquals(value.DomainContext,  this.DomainContext)))
            throw new Exception(NavigationPropertyDomainContextError);
          this.EstimateLineGroupId = (value.Key == null ? (System.Guid?)null : System.Guid.Parse(value.Key.ToString()));
        }
        else
          this.EstimateLineGroupId = new Nullable<System.Guid>();
        RaisePropertyChanged("EstimateLineGroup");
      }
    }
    public IEnumerable<InvoiceLineEntity> InvoiceLines
    {
      // Scans the whole InvoiceLineEntity set in the context and keeps the lines whose
      // EstimateLineId equals this line's key. A new list is built on every read.
      get
      {
        var lines = new List<InvoiceLineEntity>();
        foreach (var entity in this.DomainContext.GetEntitySet<InvoiceLineEntity>())
        {
          if (entity.EstimateLineId != (System.Guid)Key)
            continue;
          lines.Add(entity);
        }
        return lines;
      }
    }
    public IEnumerable<EstimateBOMLineEntity> EstimateBOMLines
    {
      // Builds the children by scanning the whole EstimateBOMLineEntity set and filtering on
      // EstimateLineId, then orders them by SortOrder. The list is rebuilt on each read, so
      // callers that enumerate it several times repeat the scan.
      get
      {
        var estimateBOMLines = new List<EstimateBOMLineEntity>();
        foreach (var entity in this.DomainContext.GetEntitySet<EstimateBOMLineEntity>())
        {
          if (entity.EstimateLineId != (System.Guid)Key)
            continue;
          estimateBOMLines.Add(entity);
        }

        IEnumerable<EstimateBOMLineEntity> sortedEstimateBOMLines = estimateBOMLines;
        OnSortEstimateBOMLines(estimateBOMLines, ref sortedEstimateBOMLines);

        return sortedEstimateBOMLines;
      }
    }

    public TaxRateEntity TaxRate
    {
      get { return _taxRate; }
      // Suspends totals before writing TaxRateDescription and TaxRatePercentage, since each of
      // those setters would otherwise recalculate with only half the new values. The matching
      // resume is inside SetTaxRateDescriptionAndPercentage, so the two calls must stay paired.
      // CalcTotals then runs once.
      set
      {
        if (_taxRate == value)
          return;

        _taxRate = value;
        SuspendCalcTotals();

        SetTaxRateDescriptionAndPercentage(value);

        CalcTotals();

        RaisePropertyChanged("TaxRate");
      }
    }

    public bool IsInOptionalSection
    {
        get
        {
            // True only when the line belongs to a group and that group is flagged optional.
            var estimateLineGroup = this.EstimateLineGroup;
            return (estimateLineGroup != null) && (estimateLineGroup.IsOptional);
        }
    }
    public bool IsInOptionalSectionAndIsAccepted
    {
        get
        {
            // The short-circuit guarantees EstimateLineGroup is non-null before IsOptionAccepted
            // is read.
            return this.IsInOptionalSection && this.EstimateLineGroup.IsOptionAccepted;
        }
    }
    public bool IsInOptionalSectionAndIsDeclined
    {
        get
        {
            return this.IsInOptionalSection && this.EstimateLineGroup.IsOptionDeclined;
        }
    }

    protected override void OnLoaded(DomainContext context)
    {
        // Finds the tax rate whose description and rate both equal the serialized values. If there
        // is no match, the method returns before defaulting Description and leaves TaxRate null.
        var taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(tr => tr.Description == this.TaxRateDescription && tr.Rate == this.TaxRatePercentage);
        if (taxRate == null)
            return;

        this.Description = this.Description ?? string.Empty;
        // Sets the field directly rather than through the TaxRate setter, so loading does not
        // rewrite the stored description and percentage or trigger a recalculation.
        _taxRate = taxRate;
        this.RaisePropertyChanged("TaxRate");
    }
    public string QuantityAndPriceCaption
    {
      get
      {
        // Quantity is N/A for cost type Misc.
        string priceCaption = null;

        // Misc lines show only the price; other types read like "quantity @ price".
        if (this.CostType == EstimateLineCostType.Misc)
          priceCaption = PriceHelper.Format(this.UnitPrice);
        else
          priceCaption = string.Format("{0} @ {1}", QuantityHelper.Format(this.Quantity), PriceHelper.Format(this.UnitPrice));

        if (this.DiscountPercentage != 0)
        {
          // Calculates the actual discount percentage by rounding to 2 decimals. It can be different from the original discount percentage as it stores more decimals.
          var actualDiscountPercentage = Math.Round(this.DiscountPercentage * 100, 2, MidpointRounding.AwayFromZero);
          priceCaption = string.Format(AppStrings.PriceAndDiscount, priceCaption, actualDiscountPercentage);
        }

        return priceCaption;
      }
    }

    /// <summary>
    /// Calls may nest; each one must be matched by a ResumeCalcTotals, usually in a finally block
    /// so an exception cannot leave totals disabled.
    /// </summary>
    public void SuspendCalcTotals()
    {
      _suspendCalcTotalCount++;
    }

    public void ResumeCalcTotals()
    {
      // Only lowers the counter; no recalculation follows, so callers call CalcTotals themselves
      // afterwards.
      _suspendCalcTotalCount--;
    }

    public void CalcTotals()
    {
      // Skipped while suspended or when no estimate is linked, because the tax calculation method
      // and estimate totals both come from the estimate.
      if (_suspendCalcTotalCount != 0 || this.Estimate == null)
        return;

      // For BOM lines this first refreshes the children and rolls them up into UnitCost and
      // UnitPrice, so the amounts below use current figures.
      PreCalculateBomCostTypePrices();

      // Example: UnitPrice 10, Quantity 3, DiscountPercentage 0.1 gives base 30, Amount 27,
      // DiscountAmount 3 and UnitDiscount 1. Tax needs the final Amount, and GrossProfit needs
      // CostAmount, so this order must be kept.
      var baseAmount = CaclculateBaseAmount();
      this.Amount = CalculateDiscountedAmount(baseAmount);
      this.DiscountAmount = CalculateDiscountAmount(baseAmount);
      this.UnitDiscount = CalculateUnitDiscount();
      this.Tax = CalculateLineItemTax();
      this.CostAmount = CalculateCostAmount();

      var amountExcludingTax = this.Amount;
      // With tax-inclusive pricing the amount already contains the tax, so the tax is taken off
      // before profit is measured. Example: Amount 27, Tax 2, CostAmount 18 gives GrossProfit 7;
      // with exclusive tax it gives 9.
      if (this.Estimate.TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive)
          amountExcludingTax -= this.Tax;

      this.GrossProfit = CalculateLineItemGrossProfit(amountExcludingTax);

      // Pushes the change up so the estimate's totals include this line's new figures.
      UpdateEstimateTotals();
    }

    private decimal CalculateCostAmount()
    {
        // Example: UnitCost 6 and Quantity 3 gives 18, rounded by CurrencyHelper.
        return CurrencyHelper.Round(this.UnitCost * this.Quantity);
    }

    public void RefreshUnitPrice()
    {
      // BOM lines refresh each child's price, then set their own price as the sum of the
      // children's. Product and labour lines re-price from the estimate's price group, tax rate
      // and tax method. Misc lines keep their price. Each new UnitPrice triggers CalcTotals
      // through its setter.
      if (this.CostType == EstimateLineCostType.BOM)
      {
        // Refresh the unit price of the BOM lines.
        foreach (var estimateBOMLine in EstimateBOMLines)
        {
          estimateBOMLine.RefreshUnitPrice();
        }

        CalcUnitPriceFromEstimateBOMLines();
      }
      else if (this.CostType == EstimateLineCostType.Product)
      {
        this.UnitPrice = ProductPriceHelper.GetProductPrice(this.Product, Estimate.PriceGroup, TaxRatePercentage, Estimate.TaxCalculationMethodId);
      }
      else if (this.CostType == EstimateLineCostType.Labour)
      {
        this.UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(this.WorkType, Estimate.PriceGroup, TaxRatePercentage, Estimate.TaxCalculationMethodId);
      }
    }

    public void RefreshUnitCost()
    {
      // Mirrors RefreshUnitPrice for cost. Product and labour read the linked entity's UnitCost
      // directly, which assumes that link is set.
      if (this.CostType == EstimateLineCostType.BOM)
      {
        foreach (var estimateBOMLine in EstimateBOMLines)
        {
          estimateBOMLine.RefreshUnitCost();
        }

        CalcUnitCostFromEstimateBOMLines();
      }
      else if (this.CostType == EstimateLineCostType.Product)
      {
        this.UnitCost = this.Product.UnitCost;
      }
      else if (this.CostType == EstimateLineCostType.Labour)
      {
        this.UnitCost = this.WorkType.UnitCost;
      }
    }

    public void SetToDefaultTax()
    {
      // A BOM line keeps its own TaxRate and instead resets each child, because a BOM line's tax
      // is the sum of the children's tax. Misc lines take the system default rate.
      if (this.CostType == EstimateLineCostType.Labour)
        this.TaxRate = this.WorkType.TaxRate;
      else if (this.CostType == EstimateLineCostType.Product)
        this.TaxRate = this.Product.TaxRate;
      else if (this.CostType == EstimateLineCostType.BOM)
      {
        foreach (var bomLine in EstimateBOMLines)
        {
          bomLine.SetToDefaultTax();
        }
      }
      else if (this.CostType == EstimateLineCostType.Misc)
        this.TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;

      CalcTotals();
    }

    public void SetToNoTax()
    {
      // Same split as SetToDefaultTax: children are changed for BOM lines, otherwise the line
      // takes the configured no-tax rate.
      if (this.CostType == EstimateLineCostType.BOM)
      {
        foreach (var bomLine in EstimateBOMLines)
        {
          bomLine.SetToNoTax();
        }
      }
      else
        this.TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;

      CalcTotals();
    }

    private decimal CalculateLineItemGrossProfit(decimal amountExcludingTax)
    {
      return amountExcludingTax - this.CostAmount;
    }

    private decimal CalculateLineItemTax()
    {
      // Non-BOM lines compute tax from the discounted Amount; BOM lines add up their children's
      // Tax values instead.
      if (this.CostType != EstimateLineCostType.BOM)
        return TaxHelper.CalculateTax(this.Amount, this.TaxRatePercentage, this.Estimate.TaxCalculationMethodId);

      return this.EstimateBOMLines.Select(e => e.Tax).Sum();
    }

    private decimal CalculateUnitDiscount()
    {
      // A zero quantity gives zero here rather than dividing by zero.
      if (this.Quantity == decimal.Zero)
        return decimal.Zero;

      return PriceHelper.Round(this.DiscountAmount / this.Quantity);
    }

    private void PreCalculateBomCostTypePrices()
    {
      if (this.CostType != EstimateLineCostType.BOM)
        return;

      // Suspended because the unit cost and price setters called below would each run CalcTotals
      // and re-enter this method; the try/finally keeps the counter balanced if a child throws.
      SuspendCalcTotals();
      // BOM items
      try
      {
        RefreshBomLinesTotals();
        CalcUnitCostAndUnitPriceFromEstimateBOMLines();
      }

      finally
      {
        ResumeCalcTotals();
      }

    }

    private decimal CalculateDiscountAmount(decimal baseAmount)
    {
      // Example: base 30 with a fraction of 0.1 gives 3.00; a zero discount returns zero without
      // rounding.
      if (this.DiscountPercentage == decimal.Zero)
        return decimal.Zero;

      return CurrencyHelper.Round(baseAmount * this.DiscountPercentage);
    }

    private decimal CalculateDiscountedAmount(decimal baseAmount)
    {
      // Rounds once on the discounted total, so Amount plus DiscountAmount may differ from the
      // unrounded base by a rounding step.
      return CurrencyHelper.Round(baseAmount * CalculateAmountPercentage());
    }

    private decimal CalculateAmountPercentage()
    {
      // Example: a DiscountPercentage of 0.25 leaves 0.75 of the base amount.
      return 1.0m - this.DiscountPercentage;
    }

    private decimal CaclculateBaseAmount()
    {
      // Left unrounded; rounding happens only on the derived amounts.
      return this.UnitPrice * this.Quantity;
    }

    private void RefreshBomLinesTotals()
    {
      // Recalculates every child, so its CostAmount, Tax and other figures are current before the
      // roll-up reads them.
      EstimateBOMLines.ForEach(x => x.CalcTotals());
    }

    private void CalcUnitCostAndUnitPriceFromEstimateBOMLines()
    {
      CalcUnitCostFromEstimateBOMLines();
      CalcUnitPriceFromEstimateBOMLines();
    }

    private void CalcUnitCostFromEstimateBOMLines()
    {
      // UnitCost of one BOM unit is the sum of the children's cost amounts, each of which already
      // includes its own quantity.
      this.UnitCost = this.EstimateBOMLines.Sum(ebl => ebl.CostAmount);
    }

    private void CalcUnitPriceFromEstimateBOMLines()
    {
      // Example: children of 2 at 5 and 1 at 3 give a UnitPrice of 13. The children's unrounded
      // unit price times quantity is used here, not their discounted Amount.
      this.UnitPrice = this.EstimateBOMLines.Sum(ebl => (ebl.UnitPrice * ebl.Quantity));
    }

    private void UpdateEstimateTotals()
    {
      if (_suspendCalcTotalCount != 0)
        return;

      // Does nothing when there is no estimate, and returns early while this line is suspended.
      this.Estimate?.CalcTotals();
    }

    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
      // Raises the EstimateLines collection notice on each parent this line points to, so each
      // parent's view can refresh when the context reports a change to this line.
      RaiseParentCollectionChanged(context, this._EstimateId, typeof(EstimateEntity), "EstimateLines");
      RaiseParentCollectionChanged(context, this._BOMId, typeof(BOMEntity), "EstimateLines");
      RaiseParentCollectionChanged(context, this._EstimateLineGroupId, typeof(EstimateLineGroupEntity), "EstimateLines");
      RaiseParentCollectionChanged(context, this._ProductId, typeof(ProductEntity), "EstimateLines");
      RaiseParentCollectionChanged(context, this._WorkTypeId, typeof(WorkTypeEntity), "EstimateLines");
    }

    private void OnCostTypeChanged()
    {
      // Skipped when the line is detached or being copied; every change hook below follows this
      // rule, so copies and deserialization do not trigger a recalculation or a BOM rebuild.
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      this.RaisePropertyChanged("IsBOM");
      this.RaisePropertyChanged("ItemCode");
    }

    private string GetCostTypeItemCode()
    {
        // Product lines show the product code and labour lines the work type name, or empty when
        // the link is missing; BOM and any other type show a fixed label.
        if (this.CostType == EstimateLineCostType.Product)
            return GetProductItemCode();

        if (this.CostType == EstimateLineCostType.Labour)
            return GetLabourItemCode();

        if (this.CostType == EstimateLineCostType.BOM)
          return AppStrings.BOM;

        return AppStrings.Misc;
    }

    private string GetProductItemCode()
    {
        if (this.Product == null)
            return string.Empty;

        return this.Product.ProductCode;
    }

    private string GetLabourItemCode()
    {
        if (this.WorkType != null)
            return this.WorkType.Name;

        return string.Empty;
    }

    private void OnUnitCostChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      CalcTotals();
    }

    private void OnUnitPriceChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      // The caption shows the unit price, so it is refreshed along with the totals.
      this.RaisePropertyChanged("QuantityAndPriceCaption");
      CalcTotals();
    }

    private void OnQuantityChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      this.RaisePropertyChanged("QuantityAndPriceCaption");
      CalcTotals();
    }

    private void OnDiscountPercentageChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      this.RaisePropertyChanged("QuantityAndPriceCaption");
      CalcTotals();
    }

    private void OnTaxRatePercentageChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      // Both tax rate fields trigger a recalculation separately, which is why the TaxRate setter
      // suspends totals while it writes them.
      CalcTotals();
    }

    private void OnTaxRateDescriptionChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      CalcTotals();
    }

    private void OnBOMChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      // The whole rebuild runs suspended, and CalcTotals runs once after the finally block.
      SuspendCalcTotals();

      try
      {
          // ToList snapshots the children before removing them, because the live query reads from
          // the same set being changed.
          foreach (var lineBOMLine in EstimateBOMLines.ToList())
          {
              MellatraDomainContext.Default.EstimateBOMLines.Remove(lineBOMLine);
          }

          // Clears the line's own tax, description, cost and price, so a line unlinked from its
          // BOM is left empty.
          this.TaxRate = null;
          this.Description = string.Empty;
          this.UnitCost = 0;
          this.UnitPrice = 0;

          if (this.BOM != null)
          {
              // A linked BOM with no components is treated as an error and throws; the finally
              // block still resumes totals.
              if (!this.BOM.BOMComponents.Any())
                  throw new Exception("BOM components missing");

              foreach (var bomComponent in this.BOM.BOMComponents)
              {
                  EstimateBOMLineEntity estimateBomLine = new EstimateBOMLineEntity();
                  estimateBomLine.Id = Guid.NewGuid();
                  MellatraDomainContext.Default.EstimateBOMLines.Add(estimateBomLine);

                  // Each new child is suspended while its fields are copied, so its totals are
                  // computed once afterwards instead of on every setter.
                  estimateBomLine.SuspendCalcTotals();

                  try
                  {
                      // The child is linked to this line's estimate and to this line, so it
                      // appears in EstimateBOMLines and can use the estimate's price group and tax
                      // method.
                      estimateBomLine.Estimate = Estimate;
                      estimateBomLine.EstimateLine = this;

                      estimateBomLine.CostType = bomComponent.CostType;
                      estimateBomLine.Product = bomComponent.Product;
                      estimateBomLine.WorkType = bomComponent.WorkType;
                      estimateBomLine.Description = bomComponent.Description;
                      estimateBomLine.Quantity = bomComponent.Quantity;
                      estimateBomLine.SortOrder = bomComponent.SortOrder;

                      if (bomComponent.CostType == EstimateLineCostType.Product)
                      {
                          // Product components take the product's description, overriding the
                          // component description set above. TaxRate is set before UnitPrice
                          // because the price helper is passed the child's TaxRatePercentage.
                          estimateBomLine.Description = bomComponent.Product.Description;
                          estimateBomLine.TaxRate = bomComponent.Product.TaxRate;
                          estimateBomLine.UnitCost = bomComponent.Product.UnitCost;
                          estimateBomLine.UnitPrice = ProductPriceHelper.GetProductPrice(bomComponent.Product, Estimate.PriceGroup, estimateBomLine.TaxRatePercentage, Estimate.TaxCalculationMethodId);
                      }
                      else if (bomComponent.CostType == EstimateLineCostType.Labour)
                      {
                          estimateBomLine.TaxRate = bomComponent.WorkType.TaxRate;
                          estimateBomLine.UnitCost = bomComponent.WorkType.UnitCost;
                          estimateBomLine.UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(bomComponent.WorkType, Estimate.PriceGroup, estimateBomLine.TaxRatePercentage, Estimate.TaxCalculationMethodId);
                      }
                      else
                      {
                          estimateBomLine.TaxRate = bomComponent.MiscTaxRate;
                          // Misc components need MiscCost and MiscPrice to hold values;
                          // Nullable.Value throws InvalidOperationException when either is null.
                          estimateBomLine.UnitCost = bomComponent.MiscCost.Value;
                          estimateBomLine.UnitPrice = bomComponent.MiscPrice.Value;
                      }
                  }
                  finally
                  {
                      estimateBomLine.ResumeCalcTotals();
                  }
                  estimateBomLine.CalcTotals();
              }

              // The BOM line takes the BOM's description and rolls up cost and price from the new
              // children. TaxRate stays null, because a BOM line's tax is the sum of its
              // children's.
              this.Description = this.BOM.Description;
              this.CalcUnitCostAndUnitPriceFromEstimateBOMLines();

              this.TaxRate = null;
          }
      }
      finally
      {
        ResumeCalcTotals();
      }

      CalcTotals();
    }

    private void OnProductChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      // Clearing the product leaves the line's existing figures unchanged.
      if (this.Product != null)
      {
        SuspendCalcTotals();
        try
        {
          // TaxRate is set first because the price lookup below is passed the new
          // TaxRatePercentage.
          TaxRate = Estimate.GetDefaultTaxRate(this.Product.TaxRate);
          Description = this.Product.Description;
          UnitCost = this.Product.UnitCost;
          UnitPrice = ProductPriceHelper.GetProductPrice(this.Product, Estimate.PriceGroup, TaxRatePercentage, Estimate.TaxCalculationMethodId);
        }
        finally
        {
          ResumeCalcTotals();
        }
        CalcTotals();
      }
    }

    private void OnWorkTypeChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      if (this.WorkType != null)
      {
        SuspendCalcTotals();
        try
        {
          // Same order as OnProductChanged: the tax rate is set first so the work type rate is
          // priced with the new percentage.
          TaxRate = Estimate.GetDefaultTaxRate(this.WorkType.TaxRate);
          Description = this.WorkType.Description;
          UnitCost = this.WorkType.UnitCost;
          UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(this.WorkType, Estimate.PriceGroup, TaxRatePercentage, Estimate.TaxCalculationMethodId);
        }
        finally
        {
          ResumeCalcTotals();
        }
        CalcTotals();
      }
    }

    private void OnEstimateLineGroupChanged()
    {
      if (this.DomainContext == null || this.InCopyOperation)
        return;

      // Only group totals are recalculated, since the line's own figures do not depend on its
      // group.
      Estimate?.CalcGroupTotals();
    }

    private void OnSortEstimateBOMLines(IEnumerable<EstimateBOMLineEntity> estimateBOMLines, ref IEnumerable<EstimateBOMLineEntity> sortedEstimateBOMLines)
    {
      // Replaces the caller's sequence with an ordered view; OrderBy is deferred, so the sort runs
      // each time the result is enumerated.
      sortedEstimateBOMLines = estimateBOMLines.OrderBy(e => e.SortOrder);
    }
            

    private void SetTaxRateDescriptionAndPercentage(TaxRateEntity value)
    {
      try
      {
        // A null tax rate clears the description and sets the percentage to zero, so non-BOM lines
        // then compute zero tax.
        if (value != null)
        {
          this.TaxRateDescription = value.Description;
          this.TaxRatePercentage = value.Rate;
        }
        else
        {
          this.TaxRateDescription = null;
          this.TaxRatePercentage = 0m;
        }
      }
      finally
      {
        // This resume balances the SuspendCalcTotals in the TaxRate setter, which is the only
        // caller; calling this helper without a matching suspend would push the counter below zero
        // and block CalcTotals.
        ResumeCalcTotals();
      }
    }
  }
}
