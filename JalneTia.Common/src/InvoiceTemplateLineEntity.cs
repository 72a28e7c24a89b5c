/*
 * Holds one line of an invoice template as a change-tracked entity and keeps its money fields
 * consistent with each other. Setters for quantity, price, discount and tax run hooks after
 * storing the value. Those hooks work only while the line is attached to a DomainContext and not
 * being copied, and they call CalcTotals. CalcTotals derives Amount, DiscountAmount, UnitDiscount
 * and Tax, then asks the parent InvoiceTemplate to recalculate. Choosing a Product or WorkType
 * fills tax, description, price and accounting code inside a SuspendCalcTotals/ResumeCalcTotals
 * bracket, so totals are computed once. TaxRate and AccountCode are object views over the stored
 * description, rate and code, and OnLoaded rebuilds them.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Validation rules come from the nested metadata class and from the Validate method of
    /// InvoiceTemplateLineEntityValidator.
    /// </summary>
    [Metadata(typeof(InvoiceTemplateLineEntity.InvoiceTemplateLineEntityMetadata))]
    [CustomValidator(typeof(InvoiceTemplateLineEntityValidator), "Validate")]
    public class InvoiceTemplateLineEntity : Entity
    {
        private System.Guid _id;
        private int _costType;
        private string _description;
        private decimal _unitPrice;
        private decimal _unitDiscount;
        private decimal _quantity;
        /// <summary>
        /// Stored as a fraction: CalculateAmountPercentage uses 1 minus this value, so 0.1 means a
        /// 10% discount.
        /// </summary>
        private decimal _discountPercentage;
        /// <summary>
        /// The percentage and the description below are the persisted form of the tax rate; on load
        /// SetTaxRateOnLoad matches the TaxRate object back from them.
        /// </summary>
        private decimal _taxRatePercentage;
        private string _taxRateDescription;
        private decimal _tax;
        private decimal _amount;
        private decimal _discountAmount;
        private int _sortOrder;
        private string _accountingCode;
        private System.Nullable<System.Guid> _productId;
        private System.Nullable<System.Guid> _workTypeId;
        private System.Guid _invoiceTemplateId;
        /// <summary>
        /// Nesting depth of SuspendCalcTotals calls. CalcTotals and UpdateInvoiceTemplateTotals do
        /// nothing while it is non-zero, so each Suspend must be paired with exactly one Resume.
        /// </summary>
        private int _suspendCalcTotalCount;

        /// <summary>
        /// Returns Id boxed as this entity's key for lookups by EntityKey.
        /// </summary>
        public override object Key
        {
            get { return this.Id; }
        }

        [DataMember, JsonProperty]
        public System.Guid Id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Assigning an equal value skips everything. A different value on an attached
                // entity throws before any notification is raised.
                if (_id != value)
                {
                    // Cannot set a key Property on an Attached Object since it throws off hash tables.
                    if (this.DomainContext != null)
                    {
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
            
        [DataMember, JsonProperty]
        public int CostType
        {
            get
            {
                return this._costType;
            }
            set
            {
                if (_costType != value)
                {
                    this.RaisePropertyChanging("CostType");
                    this._costType = value;
                    this.RaisePropertyChanged("CostType");
                    // The hook runs after Changed, so ItemCode listeners read the new cost type.
                    this.OnCostTypeChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if (_description != value)
                {
                    this.RaisePropertyChanging("Description");
                    this._description = value;
                    this.RaisePropertyChanged("Description");
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal UnitPrice
        {
            get
            {
                return this._unitPrice;
            }
            set
            {
                if (_unitPrice != value)
                {
                    this.RaisePropertyChanging("UnitPrice");
                    this._unitPrice = value;
                    this.RaisePropertyChanged("UnitPrice");
                    // The hook runs after the field is stored, so CalcTotals reads the new price.
                    this.OnUnitPriceChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal UnitDiscount
        {
            get
            {
                return this._unitDiscount;
            }
            set
            {
                if (_unitDiscount != value)
                {
                    this.RaisePropertyChanging("UnitDiscount");
                    this._unitDiscount = value;
                    this.RaisePropertyChanged("UnitDiscount");
                    
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal Quantity
        {
            get
            {
                return this._quantity;
            }
            set
            {
                if (_quantity != value)
                {
                    this.RaisePropertyChanging("Quantity");
                    this._quantity = value;
                    this.RaisePropertyChanged("Quantity");
                    this.OnQuantityChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal DiscountPercentage
        {
            get
            {
                return this._discountPercentage;
            }
            set
            {
                if (_discountPercentage != value)
                {
                    this.RaisePropertyChanging("DiscountPercentage");
                    this._discountPercentage = value;
                    this.RaisePropertyChanged("DiscountPercentage");
                    this.OnDiscountPercentageChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal TaxRatePercentage
        {
            get
            {
                return this._taxRatePercentage;
            }
            set
            {
                if (_taxRatePercentage != value)
                {
                    this.RaisePropertyChanging("TaxRatePercentage");
                    this._taxRatePercentage = value;
                    this.RaisePropertyChanged("TaxRatePercentage");
                    this.OnTaxRatePercentageChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public string TaxRateDescription
        {
            get
            {
                return this._taxRateDescription;
            }
            set
            {
                if (_taxRateDescription != value)
                {
                    this.RaisePropertyChanging("TaxRateDescription");
                    this._taxRateDescription = value;
                    this.RaisePropertyChanged("TaxRateDescription");
                    this.OnTaxRateDescriptionChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal Tax
        {
            get
            {
                return this._tax;
            }
            set
            {
                if (_tax != value)
                {
                    this.RaisePropertyChanging("Tax");
                    this._tax = value;
                    this.RaisePropertyChanged("Tax");
                    
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal Amount
        {
            get
            {
                return this._amount;
            }
            set
            {
                if (_amount != value)
                {
                    this.RaisePropertyChanging("Amount");
                    this._amount = value;
                    this.RaisePropertyChanged("Amount");
                    
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public decimal DiscountAmount
        {
            get
            {
                return this._discountAmount;
            }
            set
            {
                if (_discountAmount != value)
                {
                    this.RaisePropertyChanging("DiscountAmount");
                    this._discountAmount = value;
                    this.RaisePropertyChanged("DiscountAmount");
                    
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public int SortOrder
        {
            get
            {
                return this._sortOrder;
            }
            set
            {
                if (_sortOrder != value)
                {
                    this.RaisePropertyChanging("SortOrder");
                    this._sortOrder = value;
                    this.RaisePropertyChanged("SortOrder");
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public string AccountingCode
        {
            get
            {
                return this._accountingCode;
            }
            set
            {
                if (_accountingCode != value)
                {
                    this.RaisePropertyChanging("AccountingCode");
                    this._accountingCode = value;
                    this.RaisePropertyChanged("AccountingCode");
                    
                }
            }
        }
            
        [DataMember, JsonProperty]
        public System.Nullable<System.Guid> ProductId
        {
            get
            {
                return this._productId;
            }
            set
            {
                if (_productId != value)
                {
                    // Both parent products are looked up before the field changes, since the old
                    // key is gone after assignment. Each product gets changing/changed for its
                    // InvoiceTemplateLines around the update. With no DomainContext both lookups
                    // are null and only this entity is notified.
                    Entity previousValue = this.DomainContext?.FindEntityByKey(typeof(ProductEntity), this._productId);
                    Entity newValue = this.DomainContext?.FindEntityByKey(typeof(ProductEntity), value);
                    this.RaisePropertyChanging("ProductId");
                    this.RaisePropertyChanging("Product");
                    previousValue?.RaisePropertyChanging("InvoiceTemplateLines");
                    newValue?.RaisePropertyChanging("InvoiceTemplateLines");
                    this._productId = value;
                    this.RaisePropertyChanged("ProductId");
                    this.RaisePropertyChanged("Product");
                    previousValue?.RaisePropertyChanged("InvoiceTemplateLines");
                    newValue?.RaisePropertyChanged("InvoiceTemplateLines");
                    // After the notifications, defaults are copied from the new product.
                    OnProductChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public System.Nullable<System.Guid> WorkTypeId
        {
            get
            {
                return this._workTypeId;
            }
            set
            {
                if (_workTypeId != value)
                {
                    // Same parent-notification pattern as ProductId, for WorkTypeEntity;
                    // OnWorkTypeChanged then fills defaults from the work type.
                    Entity previousValue = this.DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), this._workTypeId);
                    Entity newValue = this.DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), value);
                    this.RaisePropertyChanging("WorkTypeId");
                    this.RaisePropertyChanging("WorkType");
                    previousValue?.RaisePropertyChanging("InvoiceTemplateLines");
                    newValue?.RaisePropertyChanging("InvoiceTemplateLines");
                    this._workTypeId = value;
                    this.RaisePropertyChanged("WorkTypeId");
                    this.RaisePropertyChanged("WorkType");
                    previousValue?.RaisePropertyChanged("InvoiceTemplateLines");
                    newValue?.RaisePropertyChanged("InvoiceTemplateLines");
                    OnWorkTypeChanged();
                }
            }
        }
            
        [DataMember, JsonProperty]
        public System.Guid InvoiceTemplateId
        {
            get
            {
                return this._invoiceTemplateId;
            }
            set
            {
                if (_invoiceTemplateId != value)
                {
                    // Moving the line to another template notifies both templates'
                    // InvoiceTemplateLines. Unlike ProductId and WorkTypeId, no hook follows, so
                    // totals are not recalculated here.
                    Entity previousValue = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateEntity), this._invoiceTemplateId);
                    Entity newValue = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateEntity), value);
                    this.RaisePropertyChanging("InvoiceTemplateId");
                    this.RaisePropertyChanging("InvoiceTemplate");
                    previousValue?.RaisePropertyChanging("InvoiceTemplateLines");
                    newValue?.RaisePropertyChanging("InvoiceTemplateLines");
                    this._invoiceTemplateId = value;
                    this.RaisePropertyChanged("InvoiceTemplateId");
                    this.RaisePropertyChanged("InvoiceTemplate");
                    previousValue?.RaisePropertyChanged("InvoiceTemplateLines");
                    newValue?.RaisePropertyChanged("InvoiceTemplateLines");
                }
            }
        }
        
        public InvoiceTemplateEntity InvoiceTemplate
        {
            get
            {
                // Guid.Empty stands for no template, and a detached line also yields null.
                if (this.DomainContext == null || InvoiceTemplateId == default(System.Guid))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<InvoiceTemplateEntity>(new EntityKey(typeof(InvoiceTemplateEntity), InvoiceTemplateId));
            }
            set
            {
                // Compares against the resolved entity, so assigning the template already linked
                // does nothing.
                if (this.InvoiceTemplate != value)
                {
                    if (value != null)
                    {
                        // Only an entity attached to the same DomainContext as this line can be
                        // linked; any other case throws.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Setting the id raises the id, navigation and parent-collection
                        // notifications.
                        this.InvoiceTemplateId = (System.Guid)value.Key;
                    }
                    else
                    {
                        this.InvoiceTemplateId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("InvoiceTemplate");
                }
            }
        }
  
        public ProductEntity Product
        {
            get
            {
                if (this.DomainContext == null || this.ProductId == null)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), this.ProductId));
            }
            set
            {
                if (this.Product != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.ProductId = (System.Nullable<System.Guid>)value.Key;
                    }
                    else
                    {
                        this.ProductId = default(System.Nullable<System.Guid>);
                    }
                    this.RaisePropertyChanged("Product");
                }
            }
        }
  
        public WorkTypeEntity WorkType
        {
            get
            {
                if (this.DomainContext == null || this.WorkTypeId == null)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), this.WorkTypeId));
            }
            set
            {
                if (this.WorkType != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.WorkTypeId = (System.Nullable<System.Guid>)value.Key;
                    }
                    else
                    {
                        this.WorkTypeId = default(System.Nullable<System.Guid>);
                    }
                    this.RaisePropertyChanged("WorkType");
                }
            }
        }
  
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Tells each parent referenced by the current keys (product, work type, template) that
            // its child collection changed.
            this.RaiseParentCollectionChanged(context, this._productId, typeof(ProductEntity), "InvoiceTemplateLines");
            this.RaiseParentCollectionChanged(context, this._workTypeId, typeof(WorkTypeEntity), "InvoiceTemplateLines");
            this.RaiseParentCollectionChanged(context, this._invoiceTemplateId, typeof(InvoiceTemplateEntity), "InvoiceTemplateLines");
        }

        private void OnCostTypeChanged()
        {
            // Each hook returns while the line is detached or being copied, so copied values stay
            // as they are and nothing is recalculated.
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            this.RaisePropertyChanged("ItemCode");
        }

        private void OnUnitPriceChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            // The caption depends on price, quantity and discount, so each of those hooks raises
            // it before recalculating.
            this.RaisePropertyChanged("QuantityAndPriceCaption");
            this.CalcTotals();
        }

        private void OnQuantityChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            this.RaisePropertyChanged("QuantityAndPriceCaption");
            this.CalcTotals();
        }

        private void OnDiscountPercentageChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            this.RaisePropertyChanged("QuantityAndPriceCaption");
            this.CalcTotals();
        }

        private void OnTaxRatePercentageChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            this.CalcTotals();
        }

        private void OnTaxRateDescriptionChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            this.CalcTotals();
        }

        private void OnProductChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            // Clearing the product keeps the existing description, price, tax and code; only
            // ItemCode is refreshed.
            if (this.Product != null)
            {
                // Suspending stops the TaxRate and UnitPrice setters from each running CalcTotals
                // on half-updated values; one CalcTotals runs after Resume. The finally keeps the
                // counter balanced if a lookup throws.
                SuspendCalcTotals();
                try
                {
                    // Expects InvoiceTemplate to resolve. The tax rate is set before the price
                    // because GetProductPrice takes TaxRatePercentage.
                    this.TaxRate = this.InvoiceTemplate.GetDefaultTaxRate(this.Product.TaxRate);
                    this.Description = this.Product.Description;
                    this.UnitPrice = ProductPriceHelper.GetProductPrice(this.Product, this.InvoiceTemplate.PriceGroup, this.TaxRatePercentage, this.InvoiceTemplate.TaxCalculationMethodId);
                    // A null or empty product accounting code falls back to the system default
                    // product code.
                    this.AccountingCode = !string.IsNullOrEmpty(this.Product.AccountingCode) ? this.Product.AccountingCode : JalneTia.AppContext.Current.SystemOptions.DefaultProductAccountingCode;
                }
                finally
                {
                    ResumeCalcTotals();
                }
                this.CalcTotals();
            }
            this.RaisePropertyChanged("ItemCode");
        }

        private void OnWorkTypeChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            if (this.WorkType != null)
            {
                SuspendCalcTotals();
                try
                {
                    this.TaxRate = this.InvoiceTemplate.GetDefaultTaxRate(this.WorkType.TaxRate);
                    this.Description = this.WorkType.Description;
                    this.UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(this.WorkType, this.InvoiceTemplate.PriceGroup, this.TaxRatePercentage, this.InvoiceTemplate.TaxCalculationMethodId);
                    // Labour lines fall back to the default labour accounting code instead.
                    this.AccountingCode = !string.IsNullOrEmpty(this.WorkType.AccountingCode) ? this.WorkType.AccountingCode : JalneTia.AppContext.Current.SystemOptions.DefaultLabourAccountingCode;
                }
                finally
                {
                    ResumeCalcTotals();
                }
                this.CalcTotals();
            }
            this.RaisePropertyChanged("ItemCode");
        }

        /// <summary>
        /// Product lines give the product code and labour lines the work type name, or an empty
        /// string when that reference is unset. Any other CostType value gives AppStrings.Misc.
        /// </summary>
        public string ItemCode
        {
            get
            {
                if(this.CostType == (int)InvoiceLineCostType.Product)
                {
                    return this.Product != null ? this.Product.ProductCode : "";
                }
                else if(this.CostType == (int)InvoiceLineCostType.Labour)
                {
                    return this.WorkType != null ? this.WorkType.Name : "";
                }
                else
                {
                    return AppStrings.Misc;
                }
            }
        }

        public string QuantityAndPriceCaption
        {
            get
            {
                string quantityAndPrice = null;
                // Misc lines show the price alone; all other cost types show quantity @ price.
                if (this.CostType == (int)InvoiceLineCostType.Misc)
                {
                    quantityAndPrice = PriceHelper.Format(this.UnitPrice);
                }
                else
                {
                    quantityAndPrice = QuantityHelper.Format(this.Quantity) + " @ " + PriceHelper.Format(this.UnitPrice);
                }
                if (this.DiscountPercentage != 0)
                {
                    // The 00% format multiplies by 100 and pads to two digits, so a
                    // DiscountPercentage of 0.05 shows as 05% and 0.25 as 25%.
                    quantityAndPrice += $" {this.DiscountPercentage:00%} {AppStrings.Discount}";
                }
                return quantityAndPrice;
            }
        }

        /// <summary>
        /// Not serialized; holds the object form of the tax rate and is restored on load.
        /// </summary>
        private TaxRateEntity _taxRate;
        public TaxRateEntity TaxRate
        {
            get
            {
                return this._taxRate;
            }
            set
            {
                if (this._taxRate == value)
                {
                    return;
                }
                // The field is set first, and description and percentage follow it. A null rate
                // clears them to null and zero.
                this._taxRate = value;
                // The percentage setter would otherwise recalculate. Suspending lets the single
                // CalcTotals below run with both values in place. Inside an outer suspension, as
                // in OnProductChanged, that CalcTotals also returns early.
                this.SuspendCalcTotals();
                try
                {
                    if (value != null)
                    {
                        this.TaxRateDescription = value.Description;
                        this.TaxRatePercentage = value.Rate;
                    }
                    else
                    {
                        this.TaxRateDescription = null;
                        this.TaxRatePercentage = decimal.Zero;
                    }
                }
                finally
                {
                    this.ResumeCalcTotals();
                }
                this.CalcTotals();
                this.RaisePropertyChanged("TaxRate");
            }
        }
                
        /// <summary>
        /// Object form of AccountingCode; not serialized and rebuilt by SetAccountCodeOnLoad.
        /// </summary>
        private AccountCodeEntity _accountCode;
        public AccountCodeEntity AccountCode
        {
            get
            {
                return this._accountCode;
            }
            set
            {
                if (this._accountCode == value)
                {
                    return;
                }
                this._accountCode = value;
                // AccountingCode is derived from the chosen entity through AccountingHelper, and
                // clearing the account code clears it too.
                this.AccountingCode = value != null ? AccountingHelper.GetValueFromAccountCode(value) : null;
                this.RaisePropertyChanged("AccountCode");
            }
        }
            
        /// <summary>
        /// Rebuilds the two non-serialized object properties from the stored scalar fields once the
        /// line is loaded into a context.
        /// </summary>
        protected override void OnLoaded(DomainContext context)
        {
            this.SetTaxRateOnLoad();
            this.SetAccountCodeOnLoad();
        }
        
        /// <summary>
        /// Calls nest: two Suspends need two Resumes before totals compute again. Any non-zero
        /// count blocks recalculation, including a negative count after an unmatched Resume.
        /// </summary>
        public void SuspendCalcTotals()
        {
            this._suspendCalcTotalCount++;
        }

        public void ResumeCalcTotals()
        {
            this._suspendCalcTotalCount--;
        }

        private void UpdateInvoiceTemplateTotals()
        {
            if (this._suspendCalcTotalCount != 0)
            {
                return;
            }
            // Pushes the line's new figures into the parent template's totals; nothing happens
            // when no template resolves.
            this.InvoiceTemplate?.CalcTotals();
        }

        /// <summary>
        /// Order matters: Amount is stored before DiscountAmount, which subtracts it; UnitDiscount
        /// divides DiscountAmount; Tax uses the stored Amount. Example: UnitPrice 10, Quantity 3
        /// and DiscountPercentage 0.1 give base 30, Amount 27, DiscountAmount 3 and UnitDiscount 1,
        /// and Tax is computed from 27.
        /// </summary>
        public void CalcTotals()
        {
            if (this._suspendCalcTotalCount != 0)
            {
                return;
            }
            if (this.InvoiceTemplate == null)
            {
                //Wait till the invoice template is loaded to calculate this.
                return;
            }
            var baseAmount = this.CalculateBaseAmount();
            this.Amount = this.CalculateDiscountedAmount(baseAmount);
            this.DiscountAmount = this.CalculateDiscountAmount(baseAmount);
            this.UnitDiscount = this.CalculateUnitDiscount();
            this.Tax = this.CalculateLineItemTax();
            this.UpdateInvoiceTemplateTotals();
        }
        
        private decimal CalculateLineItemTax()
        {
            // Tax comes from the discounted Amount, with the template's tax calculation method
            // passed to TaxHelper.
            return TaxHelper.CalculateTax(this.Amount, this.TaxRatePercentage, this.InvoiceTemplate.TaxCalculationMethodId);
        }

        private decimal CalculateUnitDiscount()
        {
            // A zero quantity yields zero instead of dividing by zero. The result is also written
            // to UnitDiscount here.
            return this.UnitDiscount = this.Quantity == decimal.Zero ? decimal.Zero : PriceHelper.Round(this.DiscountAmount / this.Quantity);
        }

        private decimal CalculateDiscountAmount(decimal baseAmount)
        {
            if (this.DiscountPercentage == decimal.Zero)
            {
                return decimal.Zero;
            }
            // Subtracts the stored discounted Amount from the rounded base, so Amount plus
            // DiscountAmount always equals the rounded base amount.
            return CurrencyHelper.Round(baseAmount) - this.Amount;
        }
        
        private decimal CalculateDiscountedAmount(decimal baseAmount)
        {
            // Rounding is applied only after the discount: 30 × (1 − 0.1) = 27.
            return CurrencyHelper.Round(baseAmount * CalculateAmountPercentage());
        }

        private decimal CalculateAmountPercentage()
        {
            return decimal.One - this.DiscountPercentage;
        }

        private decimal CalculateBaseAmount()
        {
            // Unrounded product of price and quantity; callers round it.
            return this.UnitPrice * this.Quantity;
        }

        /// <summary>
        /// Only Product and Labour lines get a new price from their source and the template's price
        /// group. Misc lines and other values keep UnitPrice. A changed price recalculates totals
        /// through OnUnitPriceChanged.
        /// </summary>
        public void RefreshUnitPrice()
        {
            switch(this.CostType)
            {
                case (int)InvoiceLineCostType.Product:
                    this.UnitPrice = ProductPriceHelper.GetProductPrice(this.Product, this.InvoiceTemplate.PriceGroup, this.TaxRatePercentage, this.InvoiceTemplate.TaxCalculationMethodId);
                    break;
                case (int)InvoiceLineCostType.Labour:
                    this.UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(this.WorkType, this.InvoiceTemplate.PriceGroup, this.TaxRatePercentage, this.InvoiceTemplate.TaxCalculationMethodId);
                    break;
            }
        }

        /// <summary>
        /// Labour lines take the work type's rate and Product lines the product's rate, so that
        /// reference must be set. Misc lines take the system default, and other cost types keep
        /// their rate. Unlike OnProductChanged, it does not go through
        /// InvoiceTemplate.GetDefaultTaxRate.
        /// </summary>
        public void SetToDefaultTax()
        {
            switch (this.CostType)
            {
                case (int)InvoiceLineCostType.Labour:
                    this.TaxRate = this.WorkType.TaxRate;
                    break;
                case (int)InvoiceLineCostType.Product:
                    this.TaxRate = this.Product.TaxRate;
                    break;
                case (int)InvoiceLineCostType.Misc:
                    this.TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
                    break;
            }
            // The TaxRate setter returns early when the rate is unchanged, so this call makes sure
            // totals are recalculated either way.
            this.CalcTotals();
        }

        public void SetToNoTax()
        {
            // Applies the system's no-tax rate from SystemOptions, then recalculates even if the
            // rate was already in place.
            this.TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            this.CalcTotals();
        }

        private void SetTaxRateOnLoad()
        {
            // Matches a tax rate entity by both the stored description and percentage in the
            // default context's TaxRates. The backing field is set directly, so the setter neither
            // rewrites those values nor recalculates totals.
            TaxRateEntity taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(tr => tr.Description == this.TaxRateDescription && tr.Rate == this.TaxRatePercentage);
            // With no match TaxRate keeps its value, and the stored description and percentage
            // still drive the totals.
            if (taxRate == null)
            {
                return;
            }
            this._taxRate = taxRate;
            this.RaisePropertyChanged("TaxRate");
        }

        private void SetAccountCodeOnLoad()
        {
            if (AccountingCode == null)
            {
                return;
            }
            // Assigned directly for the same reason, so the setter does not rewrite
            // AccountingCode. A null code leaves AccountCode untouched.
            this._accountCode = AccountingHelper.GetSelectedAccountCodeEntity(AccountingCode);
            this.RaisePropertyChanged("AccountCode");
        }

        /// <summary>
        /// Attribute source for validation: Description is required and at most 4000 characters;
        /// AccountingCode is optional and at most 100.
        /// </summary>
        public class InvoiceTemplateLineEntityMetadata
        {
            [ValueRequired]
            [Length(4000)]
            [Description(typeof(AppStrings), "Description")]
            public string Description { get; set; }

            [Length(100)]
            [Description(typeof(AppStrings), "AccountingCode")]
            public string AccountingCode { get; set; }
        }
    }

    /// <summary>
    /// Pairs the current and original state of a line for change tracking. The explicit interface
    /// setters cast, so assigning any other Entity type throws InvalidCastException.
    /// </summary>
    public class InvoiceTemplateLineEntityChangeSet : IEntityChangeSet
    {
        public InvoiceTemplateLineEntity CurrentEntity { get; set; }
        public InvoiceTemplateLineEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get => CurrentEntity;
            set => CurrentEntity = (InvoiceTemplateLineEntity)value;
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get => OriginalEntity;
            set => OriginalEntity = (InvoiceTemplateLineEntity)value;
        }
    }
}
