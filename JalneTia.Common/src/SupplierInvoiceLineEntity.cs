/*
 * Holds one line of a supplier invoice and keeps its money fields in step as edits are made. While
 * the line is attached to a DomainContext, changing quantity, price, discount or tax calls
 * CalcTotals, which fills Amount, DiscountAmount, UnitDiscount and Tax and then asks the parent
 * SupplierInvoice to recompute its own totals. Picking a product fills in tax rate, description,
 * cost price and accounting code in one pass, with recalculation suspended through a nesting
 * counter and run once at the end. TaxRate and AccountCode are object views over the stored
 * TaxRateDescription/TaxRatePercentage and AccountingCode strings; OnLoaded rebuilds them from
 * those strings.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using JalneTia.Framework;

namespace JalneTia
{
    /// <summary>
    /// Supplier Invoice Line Entity
    /// </summary>
    [Metadata(typeof(SupplierInvoiceLineEntity.SupplierInvoiceLineEntityMetadata))]
    [CustomValidator(typeof(SupplierInvoiceLineEntityValidator), "Validate")]
    public class SupplierInvoiceLineEntity : Entity, IInvoiceLineItem
    {
        #region Entity Members

        /// <summary>
        /// Backing fields for the serialized properties; every setter compares against the field
        /// first, so change notifications and the On*Changed hooks fire only for a real change.
        /// </summary>
        private Guid _SupplierInvoiceId;
        private Guid _Id;
        private int _CostType;
        private string _Description;
        private decimal _UnitPrice;
        private decimal _UnitDiscount;
        private decimal _Quantity;
        private decimal _DiscountPercentage;
        private decimal _TaxRatePercentage;
        private string _TaxRateDescription;
        private decimal _Tax;
        private decimal _Amount;
        private decimal _DiscountAmount;
        private int _SortOrder;
        private string _AccountingCode;
        private Guid? _ProductId;
        /// <summary>
        /// Drives CostedText and is reported to the parent invoice through SetCopiedToCost whenever
        /// it flips.
        /// </summary>
        private bool _copiedToCost;

        /// <summary>
        /// Property representing the key of the entity
        /// </summary>
        public override object Key
        {
            // Lookups by this key go through Id, which is why the Id setter refuses changes once
            // the entity belongs to a context.
            get { return Id; }
        }

        /// <summary>
        /// Property containing the SupplierInvoiceId value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid SupplierInvoiceId
        {
            get
            {
                return _SupplierInvoiceId;
            }
            set
            {
                if (_SupplierInvoiceId != value)
                {
                    // Both parents are looked up before the field is overwritten, because the old
                    // key is lost after the assignment; without a context neither parent is found
                    // and only this entity's own notices are raised.
                    Entity oldParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(SupplierInvoiceEntity), _SupplierInvoiceId);
                    Entity newParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(SupplierInvoiceEntity), value);
                    // Changing notices go out on this line and on both parents'
                    // SupplierInvoiceLines collections before the value moves, and the matching
                    // Changed notices after, so listeners see the line leave one invoice and join
                    // the other.
                    RaisePropertyChanging("SupplierInvoiceId");
                    RaisePropertyChanging("SupplierInvoice");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanging("SupplierInvoiceLines");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanging("SupplierInvoiceLines");
                    }
                    _SupplierInvoiceId = value;
                    RaisePropertyChanged("SupplierInvoiceId");
                    RaisePropertyChanged("SupplierInvoice");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanged("SupplierInvoiceLines");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanged("SupplierInvoiceLines");
                    }
                }
            }
        }

        /// <summary>
        /// Property containing the Id value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    // Once attached, the key is fixed; an Id can only be assigned while the entity
                    // is still detached, for example when it is first built.
                    if (DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("Id");
                    _Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Property containing the CostType value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int CostType
        {
            get
            {
                return _CostType;
            }
            set
            {
                if (_CostType != value)
                {
                    RaisePropertyChanging("CostType");
                    _CostType = value;
                    RaisePropertyChanged("CostType");
                    // Only raises ItemCode, since that caption switches between a product code and
                    // the Misc text by cost type.
                    OnCostTypeChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the Description value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description != value)
                {
                    RaisePropertyChanging("Description");
                    _Description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Property containing the UnitPrice value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal UnitPrice
        {
            get
            {
                return _UnitPrice;
            }
            set
            {
                if (_UnitPrice != value)
                {
                    RaisePropertyChanging("UnitPrice");
                    _UnitPrice = value;
                    RaisePropertyChanged("UnitPrice");
                    // Price, quantity, discount and tax setters all finish with a hook that
                    // recomputes totals, unless the line is detached or being copied.
                    OnUnitPriceChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the UnitDiscount value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal UnitDiscount
        {
            get
            {
                return _UnitDiscount;
            }
            set
            {
                if (_UnitDiscount != value)
                {
                    RaisePropertyChanging("UnitDiscount");
                    _UnitDiscount = value;
                    RaisePropertyChanged("UnitDiscount");
                }
            }
        }

        /// <summary>
        /// Property containing the Quantity value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                if (_Quantity != value)
                {
                    RaisePropertyChanging("Quantity");
                    _Quantity = value;
                    RaisePropertyChanged("Quantity");
                    OnQuantityChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the DiscountPercentage value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal DiscountPercentage
        {
            get
            {
                return _DiscountPercentage;
            }
            set
            {
                if (_DiscountPercentage != value)
                {
                    RaisePropertyChanging("DiscountPercentage");
                    _DiscountPercentage = value;
                    RaisePropertyChanged("DiscountPercentage");
                    OnDiscountPercentageChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the TaxRatePercentage value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal TaxRatePercentage
        {
            get
            {
                return _TaxRatePercentage;
            }
            set
            {
                if (_TaxRatePercentage != value)
                {
                    RaisePropertyChanging("TaxRatePercentage");
                    _TaxRatePercentage = value;
                    RaisePropertyChanged("TaxRatePercentage");
                    OnTaxRatePercentageChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the TaxRateDescription value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string TaxRateDescription
        {
            get
            {
                return _TaxRateDescription;
            }
            set
            {
                if (_TaxRateDescription != value)
                {
                    RaisePropertyChanging("TaxRateDescription");
                    _TaxRateDescription = value;
                    RaisePropertyChanged("TaxRateDescription");
                    OnTaxRateDescriptionChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the Tax value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal Tax
        {
            get
            {
                return _Tax;
            }
            set
            {
                if (_Tax != value)
                {
                    RaisePropertyChanging("Tax");
                    _Tax = value;
                    RaisePropertyChanged("Tax");
                }
            }
        }

        /// <summary>
        /// Property containing the Amount value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                if (_Amount != value)
                {
                    RaisePropertyChanging("Amount");
                    _Amount = value;
                    RaisePropertyChanged("Amount");
                }
            }
        }

        /// <summary>
        /// Property containing the DiscountAmount value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal DiscountAmount
        {
            get
            {
                return _DiscountAmount;
            }
            set
            {
                if (_DiscountAmount != value)
                {
                    RaisePropertyChanging("DiscountAmount");
                    _DiscountAmount = value;
                    RaisePropertyChanged("DiscountAmount");
                }
            }
        }

        /// <summary>
        /// Property containing the SortOrder value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get
            {
                return _SortOrder;
            }
            set
            {
                if (_SortOrder != value)
                {
                    RaisePropertyChanging("SortOrder");
                    _SortOrder = value;
                    RaisePropertyChanged("SortOrder");
                }
            }
        }

        /// <summary>
        /// Property containing the AccountingCode value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string AccountingCode
        {
            get
            {
                return _AccountingCode;
            }
            set
            {
                if (_AccountingCode != value)
                {
                    RaisePropertyChanging("AccountingCode");
                    _AccountingCode = value;
                    RaisePropertyChanged("AccountingCode");
                    OnAccountingCodeChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the ProductId value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid? ProductId
        {
            get
            {
                return _ProductId;
            }
            set
            {
                if (_ProductId != value)
                {
                    // Same parent bookkeeping as SupplierInvoiceId, but the key is nullable; a
                    // null ProductId simply finds no product entity.
                    Entity oldParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(ProductEntity), _ProductId);
                    Entity newParentEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(ProductEntity), value);
                    RaisePropertyChanging("ProductId");
                    RaisePropertyChanging("Product");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanging("SupplierInvoiceLines");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanging("SupplierInvoiceLines");
                    }
                    _ProductId = value;
                    RaisePropertyChanged("ProductId");
                    RaisePropertyChanged("Product");
                    if (oldParentEntity != null)
                    {
                        oldParentEntity.RaisePropertyChanged("SupplierInvoiceLines");
                    }
                    if (newParentEntity != null)
                    {
                        newParentEntity.RaisePropertyChanged("SupplierInvoiceLines");
                    }
                    // Runs after all notices so that Product already resolves to the new product
                    // when the defaults are copied from it.
                    OnProductChanged();
                }
            }
        }

        /// <summary>
        /// Property containing the CopiedToCost value
        /// </summary>
        [JsonProperty]
        [DataMember]
        public bool CopiedToCost
        {
            get
            {
                return _copiedToCost;
            }
            set
            {
                if (_copiedToCost != value)
                {
                    RaisePropertyChanging("CopiedToCost");
                    _copiedToCost = value;
                    RaisePropertyChanged("CopiedToCost");
                    OnCopiedToCostChanged();
                }
            }
        }

        /// <summary>
        /// Navigation property representing the Product parent of this entity
        /// </summary>
        public ProductEntity Product
        {
            get
            {
                // A line with no ProductId, or one not attached to a context, has no product;
                // otherwise the product is resolved from the context on every read.
                return DomainContext == null || !ProductId.HasValue ? null : DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof (ProductEntity), ProductId));
            }
            set
            {
                if (Product != value)
                {
                    if (value != null)
                    {
                        // Both entities must share the same non-null context, because the link is
                        // stored only as a key that is resolved in this entity's context.
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Assigning the key raises its own notices and runs OnProductChanged; the
                        // extra Product notice below is raised in addition.
                        ProductId = (Guid) value.Key;
                    }
                    else
                    {
                        ProductId = null;
                    }
                    RaisePropertyChanged("Product");
                }
            }
        }

        /// <summary>
        /// Navigation property representing the SupplierInvoice parent of this entity
        /// </summary>
        public SupplierInvoiceEntity SupplierInvoice
        {
            get
            {
                // An empty Guid is treated as having no parent invoice.
                return DomainContext == null || SupplierInvoiceId == default(Guid) ? null : DomainContext.FindEntityByEntityKey<SupplierInvoiceEntity>(new EntityKey(typeof (SupplierInvoiceEntity), SupplierInvoiceId));
            }
            set
            {
                if (SupplierInvoice != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Setting null stores an empty Guid, which the getter above reads back as
                        // no invoice.
                        SupplierInvoiceId = (Guid) value.Key;
                    }
                    else
                    {
                        SupplierInvoiceId = default(Guid);
                    }
                    RaisePropertyChanged("SupplierInvoice");
                }
            }
        }

        /// <summary>
        /// Navigation property representing the JobProducts child of this entity
        /// </summary>
        public JobProductEntity JobProduct
        {
            get
            {
                var ctx = DomainContext;
                // Scans the whole JobProduct set in the context and returns the first entity whose
                // nullable SupplierInvoiceLineId points at this line, or null if none does.
                return ctx == null ? null : ctx.GetEntitySet<JobProductEntity>().FirstOrDefault(entity => entity.SupplierInvoiceLineId.HasValue && entity.SupplierInvoiceLineId.Value == Id);
            }
        }

        /// <summary>
        /// Navigation property representing the JobMiscCosts child of this entity
        /// </summary>
        public JobMiscCostEntity JobMiscCost
        {
            get
            {
                var ctx = DomainContext;
                // Same lookup as JobProduct, over the JobMiscCost set.
                return ctx == null ? null : ctx.GetEntitySet<JobMiscCostEntity>().FirstOrDefault(entity => entity.SupplierInvoiceLineId.HasValue && entity.SupplierInvoiceLineId.Value == Id);
            }
        }

        /// <summary>
        /// Implementation of entity specific logic that occurs when the context of the entity changes
        /// </summary>
        /// <param name="context"></param>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Uses the backing fields directly so the two parents' collections are notified with
            // the keys this line holds at that moment.
            RaiseParentCollectionChanged(context, _SupplierInvoiceId, typeof(SupplierInvoiceEntity), "SupplierInvoiceLines");
            RaiseParentCollectionChanged(context, _ProductId, typeof(ProductEntity), "SupplierInvoiceLines");
        }

        private void OnCostTypeChanged()
        {
            // InCopyOperation comes from the base entity; skipping here keeps copies and detached
            // entities from raising derived notices.
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }
            //Notify that ItemCode has changed
            RaisePropertyChanged("ItemCode");
        }

        private void OnUnitPriceChanged()
        {
            // Detached lines and lines being copied keep their stored totals untouched.
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // The caption text includes the unit price, so it must be refreshed before totals are
            // recomputed.
            RaisePropertyChanged("QuantityAndPriceCaption");

            CalcTotals();
        }

        private void OnQuantityChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // The caption shows the quantity for non-misc lines, so it changes too.
            RaisePropertyChanged("QuantityAndPriceCaption");

            CalcTotals();
        }

        private void OnDiscountPercentageChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // The caption appends the discount when it is non-zero.
            RaisePropertyChanged("QuantityAndPriceCaption");

            CalcTotals();
        }

        private void OnTaxRatePercentageChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            CalcTotals();
        }

        private void OnTaxRateDescriptionChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // CalcTotals itself reads only the rate, but the description is kept paired with it
            // through TaxRate, so a recalculation is triggered either way.
            CalcTotals();
        }

        private void OnAccountingCodeChanged()
        {
            // Runs with no context or copy guard; an empty or null code clears AccountCode,
            // otherwise the matching account entity is looked up. Setting AccountCode writes
            // AccountingCode back, and AccountCode's unchanged-value check stops the round trip
            // when the lookup returns the entity already held.
            AccountCode = string.IsNullOrEmpty(AccountingCode) ? null : AccountingHelper.GetSelectedAccountCodeEntity(AccountingCode);

            // Only the invoice totals are refreshed; the line's own amounts do not depend on the
            // accounting code.
            UpdateSupplierInvoiceTotals();
        }

        private void OnProductChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            //Update price and tax to be same as product values (null will result in no tax)
            if (Product != null)
            {
                // Suspension keeps the TaxRate and UnitPrice setters below from each recomputing
                // totals on half-updated values; the finally block always lowers the counter
                // again, even if a lookup throws.
                SuspendCalcTotals();

                try
                {
                    // TaxRate is set before UnitPrice because the tax-inclusive unit price is
                    // computed from the TaxRatePercentage this assignment writes.
                    TaxRate = SupplierInvoice.GetDefaultTaxRate(Product.PurchaseTaxRate);
                    Description = Product.Description;
                    // The product cost is turned into a price with tax added, using the invoice's
                    // tax calculation method.
                    UnitPrice = TaxHelper.AddTax(Product.UnitCost, TaxRatePercentage, SupplierInvoice.TaxCalculationMethodId);
                    if (!string.IsNullOrEmpty(Product.PurchaseAccountingCode))
                    {
                        // Accounting code falls back from the product's purchase code to the
                        // system default purchase code.
                        AccountingCode = Product.PurchaseAccountingCode;
                    }
                    else
                    {
                        AccountingCode = AppContext.Current.SystemOptions.DefaultPurchaseAccountingCode;
                    }
                  
                    // For a supplier with CISEnabled, a configured CIS purchase product code
                    // overrides both choices above.
                    if ((SupplierInvoice?.Supplier?.CISEnabled ?? false) && !string.IsNullOrEmpty(AppContext.Current.SystemOptions.DefaultCISPurchaseProductAccountingCode))
                    {
                        AccountingCode = AppContext.Current.SystemOptions.DefaultCISPurchaseProductAccountingCode;
                    }
                }
                finally
                {
                    ResumeCalcTotals();
                }

                // The single recalculation after all defaults have been applied, now that the
                // counter is back where it was.
                CalcTotals();
            }

            //Notify that ItemCode has changed
            RaisePropertyChanged("ItemCode");
        }

        private void OnCopiedToCostChanged()
        {
            // CostedText is derived from CopiedToCost, so bindings on it need their own notice.
            RaisePropertyChanged(nameof(CostedText));

            // Runs even when detached; the invoice is told only when it can be resolved.
            SupplierInvoice?.SetCopiedToCost();
        }

        /// <summary>
        /// Returns the Product Code if this is a Stock Order Detail, otherwise it returns 'Misc' 
        /// </summary>
        public string ItemCode
        {
            get
            {
                // Product lines show the product code, or an empty string when the product cannot
                // be resolved; every other cost type shows the Misc text.
                if (CostType == EstimateLineCostType.Product)
                {
                    return Product != null ? Product.ProductCode : "";
                }
                else
                {
                    return AppStrings.Misc;
                }
            }
        }
        /// <summary>
        /// For misc lines the caption is the price alone; for other lines it is quantity @ price. A
        /// non-zero discount is stored as a fraction and shown as a percentage, e.g. 0.12345
        /// becomes 12.345, which rounds away from zero to 12.35.
        /// </summary>
        public string QuantityAndPriceCaption
        {
            get
            {
                var priceText = "";
                if (CostType == EstimateLineCostType.Misc)
                {
                    priceText = PriceHelper.Format(UnitPrice);
                }
                else
                {
                    priceText = $"{QuantityHelper.Format(Quantity)} @ {PriceHelper.Format(UnitPrice)}";
                }
                if (DiscountPercentage != 0m)
                {
                    var discountText = Math.Round(DiscountPercentage * 100, 2, MidpointRounding.AwayFromZero);
                    priceText = string.Format(AppStrings.PriceAndDiscount, priceText, discountText);
                }
                return priceText;
            }
        }

        /// <summary>
        /// Object view over TaxRateDescription and TaxRatePercentage; the setter raises no
        /// PropertyChanging, only PropertyChanged at the end.
        /// </summary>
        public TaxRateEntity TaxRate
        {
            get => _taxRate;
            set
            {
                if (_taxRate == value)
                    return;

                _taxRate = value;

                // Suspended so that the two field setters below, whose hooks call CalcTotals, do
                // not recompute with the description and rate only half updated.
                SuspendCalcTotals();
                try
                {
                    if (value != null)
                    {
                        TaxRateDescription = value.Description;
                        TaxRatePercentage = value.Rate;
                    }
                    else
                    {
                        // A null rate means no tax: the description is cleared and the rate is set
                        // to zero.
                        TaxRateDescription = null;
                        TaxRatePercentage = 0m;
                    }
                }
                finally
                {
                    ResumeCalcTotals();
                }

                // Runs once with both fields set; if an outer caller such as OnProductChanged
                // still holds a suspension, this returns early and the caller recomputes later.
                CalcTotals();

                RaisePropertyChanged(nameof(TaxRate));
            }
        }

        /// <summary>
        /// Object view over the AccountingCode string; assigning it rewrites that string through
        /// the accounting helper, and clearing it sets AccountingCode to null.
        /// </summary>
        public AccountCodeEntity AccountCode
        {
            get => _accountCode;
            set
            {
                if (_accountCode == value)
                    return;

                _accountCode = value;

                AccountingCode = value != null ? AccountingHelper.GetValueFromAccountCode(value) : null;

                RaisePropertyChanged(nameof(AccountCode));
            }
        }

        #endregion

        #region Lifetime

        /// <summary>
        /// Implementation of entity specific logic that occurs after the entity is loaded from the 
        /// persistence medium
        /// </summary>
        /// <param name="context"></param>
        protected override void OnLoaded(DomainContext context)
        {
            // Both restore the object views from the loaded strings by writing backing fields, so
            // loading neither recomputes totals nor rewrites AccountingCode.
            SetTaxRateOnLoad();
            SetAccountCodeOnLoad();
        }

        #endregion

        #region Calculations

        /// <summary>
        /// Nesting count of suspensions; any non-zero value blocks CalcTotals and
        /// UpdateSupplierInvoiceTotals, so every SuspendCalcTotals call must be paired with one
        /// ResumeCalcTotals call.
        /// </summary>
        private int _suspendCalcTotalCount;
        private TaxRateEntity _taxRate;
        private AccountCodeEntity _accountCode;

        /// <summary>
        /// Suspend calculations
        /// </summary>
        public void SuspendCalcTotals()
        {
            _suspendCalcTotalCount++;
        }

        /// <summary>
        /// Resume calculations
        /// </summary>
        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount--;
        }

        private void UpdateSupplierInvoiceTotals()
        {
            // Invoice totals are left alone while suspended or when the line has no resolvable
            // invoice.
            if (_suspendCalcTotalCount != 0)
                return;

            if (SupplierInvoice == null)
                return;

            SupplierInvoice.CalcTotals();
        }
        
        /// <summary>
        /// With UnitPrice 10, Quantity 3 and DiscountPercentage 0.1, the extended value is 30,
        /// Amount rounds to 27, DiscountAmount is 30 - 27 = 3 and UnitDiscount is 3 / 3 = 1. Tax is
        /// then worked out from Amount, and the invoice totals are refreshed last.
        /// </summary>
        public void CalcTotals()
        {
            if (_suspendCalcTotalCount != 0)
                return;

            // A parent invoice is required because the tax calculation method is read from it.
            if (SupplierInvoice == null)
                return;

            // Calc total
            var extendedValue = UnitPrice * Quantity;
            var discountFactor = 1 - DiscountPercentage;
            Amount = CurrencyHelper.Round(extendedValue * discountFactor);

            //Calc discount
            if (DiscountPercentage != decimal.Zero)
            {
                // The discount is the rounded full value minus the rounded discounted value, so
                // Amount plus DiscountAmount equals the rounded extended value exactly.
                DiscountAmount = CurrencyHelper.Round(extendedValue) - Amount;
            }
            else
            {
                DiscountAmount = decimal.Zero;
            }

            //Calc unit discount
            UnitDiscount = Quantity == 0m ? 0m : PriceHelper.Round(DiscountAmount / Quantity);

            //Calc tax
            Tax = TaxHelper.CalculateTax(Amount, TaxRatePercentage, SupplierInvoice.TaxCalculationMethodId);

            UpdateSupplierInvoiceTotals();
        }

        #endregion

        /// <summary>
        /// Only product lines are repriced, from the product's current unit cost plus tax at the
        /// line's rate; Product and SupplierInvoice must both resolve for this call.
        /// </summary>
        public void RefreshUnitPrice()
        {
            if (CostType == EstimateLineCostType.Product)
                UnitPrice = TaxHelper.AddTax(Product.UnitCost, TaxRatePercentage, SupplierInvoice.TaxCalculationMethodId);
        }

        /// <summary>
        /// Product lines take the product's own tax rate; misc lines take the system default; other
        /// cost types keep their rate.
        /// </summary>
        public void SetToDefaultTax()
        {
            if (CostType == EstimateLineCostType.Product)
                TaxRate = Product.TaxRate;
            else if (CostType == EstimateLineCostType.Misc)
                TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;

            // Needed when the TaxRate setter returned early because the rate was unchanged, so
            // totals are still recomputed.
            CalcTotals();
        }

        public void SetToNoTax()
        {
            // The explicit recalculation below covers the case where the line already had this
            // rate and the setter did nothing.
            TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            CalcTotals();
        }

        private void SetTaxRateOnLoad()
        {
            // Matches on both description and rate against the default context's tax rates; with
            // no match TaxRate keeps its previous value, which is null for a freshly loaded line.
            var taxRateEntity = global::JalneTia.MellatraDomainContext.Default.TaxRates
                .FirstOrDefault(tr => tr.Description == TaxRateDescription && tr.Rate == TaxRatePercentage);

            if (taxRateEntity == null)
                return;

            _taxRate = taxRateEntity;
            RaisePropertyChanged(nameof(TaxRate));
        }

        private void SetAccountCodeOnLoad()
        {
            // Only a null code is skipped; an empty string is still passed to the lookup.
            if (AccountingCode == null)
                return;

            _accountCode = AccountingHelper.GetSelectedAccountCodeEntity(AccountingCode);
            RaisePropertyChanged(nameof(AccountCode));
        }

        /// <summary>
        /// Display text chosen by CopiedToCost; OnCopiedToCostChanged raises its change notice.
        /// </summary>
        public string CostedText => CopiedToCost ? AppStrings.SupplierInvoiceLineCopiedToCosts : AppStrings.SupplierInvoiceLineNotCopiedToCosts;
 
        /// <summary>
        /// View metadata
        /// </summary>
        public class SupplierInvoiceLineEntityMetadata
        {
            /// <summary>
            /// Description must be given and is limited to 1000 characters.
            /// </summary>
            [ValueRequired]
            [Length(1000)]
            [Description(typeof(AppStrings), "Description")]
            public string Description { get; set; }

            /// <summary>
            /// AccountingCode is optional and limited to 100 characters.
            /// </summary>
            [Length(100)]
            [Description(typeof(AppStrings), "AccountingCode")]
            public string AccountingCode { get; set; }
        }
    }
}
