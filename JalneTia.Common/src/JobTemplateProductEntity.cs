/*
 * Models one product line of a job template: a product, a quantity, a unit cost and a unit price,
 * plus the derived Amount, CostAmount and GrossProfit. Each setter raises changing and changed
 * notifications around the store. The foreign-key setters also notify the JobTemplateProducts
 * collections of the old and new parent entities. While the entity is attached to a DomainContext,
 * changing ProductUnitCost, Quantity or UnitPrice reruns CalcTotals. Changing ProductId copies the
 * description, cost and price from the product under a suspended recalculation and then calculates
 * once. CalcTotals ends by telling the job template and job template task that their materials
 * totals changed.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// The metadata type nested at the end supplies required-value and description attributes for
    /// Product, Description and Quantity.
    /// </summary>
    [Metadata(typeof (JobTemplateProductEntityMetadata))]
    public class JobTemplateProductEntity : Entity
    {
        private Guid _id;
        private string _description;
        private decimal _productUnitCost;
        private decimal _quantity;
        private decimal _unitPrice;
        private decimal _amount;
        private decimal _costAmount;
        private decimal _grossProfit;
        private DateTime _createdOn;
        private string _createdBy;
        private int _sortOrder;
        private Guid _productId;
        private Guid _jobTemplateId;
        private Guid? _jobTemplateTaskId;
        /// <summary>
        /// Nesting depth of SuspendCalcTotals calls; CalcTotals does nothing while it is nonzero,
        /// so a batch of cost and price assignments produces one recalculation.
        /// </summary>
        private int _suspendCalcTotalCount;

        /// <summary>
        /// The base entity identifies this line by the Id Guid, boxed as object.
        /// </summary>
        public override object Key
        {
            get { return Id; }
        }
        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Assigning the current value does nothing, so it never throws even when attached;
                // only a real key change on an entity that already has a DomainContext is
                // rejected.
                if (_id != value)
                {
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }

                    this.RaisePropertyChanging("Id");
                    _id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    this.RaisePropertyChanging("Description");
                    _description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public decimal ProductUnitCost
        {
            get
            {
                return _productUnitCost;
            }
            set
            {
                if (_productUnitCost != value)
                {
                    this.RaisePropertyChanging("ProductUnitCost");
                    _productUnitCost = value;
                    this.RaisePropertyChanged("ProductUnitCost");
                    // The notification goes out before the recalculation, so listeners see the new
                    // cost first and then, as separate changes, the new Amount, CostAmount and
                    // GrossProfit.
                    this.OnProductUnitCostChanged();
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public decimal Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                if (_quantity != value)
                {
                    this.RaisePropertyChanging("Quantity");
                    _quantity = value;
                    this.RaisePropertyChanged("Quantity");
                    // Quantity feeds both Amount and CostAmount, so any real change triggers the
                    // attached-only recalculation.
                    this.OnQuantityChanged();
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public decimal UnitPrice
        {
            get
            {
                return _unitPrice;
            }
            set
            {
                if (_unitPrice != value)
                {
                    this.RaisePropertyChanging("UnitPrice");
                    _unitPrice = value;
                    this.RaisePropertyChanged("UnitPrice");
                    this.OnUnitPriceChanged();
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                if (_amount != value)
                {
                    this.RaisePropertyChanging("Amount");
                    // Amount, CostAmount and GrossProfit only notify and never call CalcTotals,
                    // which lets CalcTotals assign them without recursing.
                    _amount = value;
                    this.RaisePropertyChanged("Amount");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public decimal CostAmount
        {
            get
            {
                return _costAmount;
            }
            set
            {
                if (_costAmount != value)
                {
                    this.RaisePropertyChanging("CostAmount");
                    _costAmount = value;
                    this.RaisePropertyChanged("CostAmount");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public decimal GrossProfit
        {
            get
            {
                return _grossProfit;
            }
            set
            {
                if (_grossProfit != value)
                {
                    this.RaisePropertyChanging("GrossProfit");
                    _grossProfit = value;
                    this.RaisePropertyChanged("GrossProfit");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get
            {
                return _createdOn;
            }
            set
            {
                if (_createdOn != value)
                {
                    this.RaisePropertyChanging("CreatedOn");
                    _createdOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                if (_createdBy != value)
                {
                    this.RaisePropertyChanging("CreatedBy");
                    _createdBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                if (_sortOrder != value)
                {
                    this.RaisePropertyChanging("SortOrder");
                    _sortOrder = value;
                    this.RaisePropertyChanged("SortOrder");
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public Guid ProductId
        {
            get
            {
                return _productId;
            }
            set
            {
                if (_productId != value)
                {
                    // Both parents are looked up before _productId is overwritten, because the old
                    // key is lost afterwards; with no DomainContext both are null and only this
                    // entity's own notifications are raised.
                    var oldParent = this.DomainContext?.FindEntityByKey(typeof (ProductEntity), _productId);
                    var newParent = this.DomainContext?.FindEntityByKey(typeof (ProductEntity), value);
                    // Changing is raised for the key, the Product navigation property and both
                    // parents' JobTemplateProducts before the store, and Changed for the same set
                    // after it, so each listener sees a matching pair.
                    this.RaisePropertyChanging("ProductId");
                    this.RaisePropertyChanging("Product");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanging("JobTemplateProducts");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanging("JobTemplateProducts");
                    }
                    _productId = value;
                    this.RaisePropertyChanged("ProductId");
                    this.RaisePropertyChanged("Product");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanged("JobTemplateProducts");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanged("JobTemplateProducts");
                    }
                    // Runs after every notification, so OnProductChanged reads the new Product
                    // through the navigation getter.
                    this.OnProductChanged();
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public Guid JobTemplateId
        {
            get
            {
                return _jobTemplateId;
            }
            set
            {
                if (_jobTemplateId != value)
                {
                    // Same pattern as ProductId but with no follow-up: moving the line to another
                    // template neither reprices it nor recalculates its totals.
                    var oldParent = this.DomainContext?.FindEntityByKey(typeof (JobTemplateEntity), _jobTemplateId);
                    var newParent = this.DomainContext?.FindEntityByKey(typeof (JobTemplateEntity), value);
                    this.RaisePropertyChanging("JobTemplateId");
                    this.RaisePropertyChanging("JobTemplate");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanging("JobTemplateProducts");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanging("JobTemplateProducts");
                    }
                    _jobTemplateId = value;
                    this.RaisePropertyChanged("JobTemplateId");
                    this.RaisePropertyChanged("JobTemplate");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanged("JobTemplateProducts");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanged("JobTemplateProducts");
                    }
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public Guid? JobTemplateTaskId
        {
            get
            {
                return _jobTemplateTaskId;
            }
            set
            {
                if (_jobTemplateTaskId != value)
                {
                    var oldParent = this.DomainContext?.FindEntityByKey(typeof (JobTemplateTaskEntity), _jobTemplateTaskId);
                    var newParent = this.DomainContext?.FindEntityByKey(typeof (JobTemplateTaskEntity), value);
                    this.RaisePropertyChanging("JobTemplateTaskId");
                    this.RaisePropertyChanging("JobTemplateTask");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanging("JobTemplateProducts");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanging("JobTemplateProducts");
                    }
                    _jobTemplateTaskId = value;
                    this.RaisePropertyChanged("JobTemplateTaskId");
                    this.RaisePropertyChanged("JobTemplateTask");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanged("JobTemplateProducts");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanged("JobTemplateProducts");
                    }
                }
            }
        }
        public JobTemplateEntity JobTemplate
        {
            get
            {
                // Guid.Empty counts as no template, so an unset key or a detached entity yields
                // null without a lookup.
                if (this.DomainContext != null && JobTemplateId != default(Guid))
                {
                    return this.DomainContext.FindEntityByEntityKey<JobTemplateEntity>(new EntityKey(typeof (JobTemplateEntity), JobTemplateId));
                }
                return null;
            }
            set
            {
                if (this.JobTemplate != value)
                {
                    if (value != null)
                    {
                        // Both entities must be attached to the very same DomainContext; a
                        // detached value or one from another context throws before the key
                        // changes.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        // The reference is stored only as its key; setting it goes through
                        // JobTemplateId, which raises the key and parent-collection notifications.
                        JobTemplateId = (Guid)value.Key;
                    }
                    else
                    {
                        // Clearing the reference writes Guid.Empty, which the getter then treats
                        // as no template.
                        JobTemplateId = default(Guid);
                    }
                    this.RaisePropertyChanged("JobTemplate");
                }
            }
        }
        public ProductEntity Product
        {
            get
            {
                if (this.DomainContext != null && ProductId != default(Guid))
                {
                    return this.DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof (ProductEntity), ProductId));
                }
                return null;
            }
            set
            {
                if (this.Product != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        ProductId = (Guid)value.Key;
                    }
                    else
                    {
                        ProductId = default(Guid);
                    }
                    this.RaisePropertyChanged("Product");
                }
            }
        }
        public JobTemplateTaskEntity JobTemplateTask
        {
            get
            {
                // Unlike the Guid keys, an absent task is null rather than Guid.Empty, and
                // clearing sets the key back to null.
                if (this.DomainContext != null && JobTemplateTaskId.HasValue)
                {
                    return this.DomainContext.FindEntityByEntityKey<JobTemplateTaskEntity>(new EntityKey(typeof (JobTemplateTaskEntity), JobTemplateTaskId));
                }
                return null;
            }
            set
            {
                if (this.JobTemplateTask != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        JobTemplateTaskId = (Guid?)value.Key;
                    }
                    else
                    {
                        JobTemplateTaskId = default(Guid?);
                    }
                    this.RaisePropertyChanged("JobTemplateTask");
                }
            }
        }
        
        /// <summary>
        /// For each of the three foreign keys, raises a JobTemplateProducts change on the parent of
        /// that type in the given context, so the product, the template and the optional task each
        /// hear about this line.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _productId, typeof (ProductEntity), "JobTemplateProducts");
            RaiseParentCollectionChanged(context, _jobTemplateId, typeof (JobTemplateEntity), "JobTemplateProducts");
            RaiseParentCollectionChanged(context, _jobTemplateTaskId, typeof (JobTemplateTaskEntity), "JobTemplateProducts");
        }
        
        private void OnProductUnitCostChanged()
        {
            // Skips recalculation for detached entities and while InCopyOperation is set, so
            // values assigned during a copy stay exactly as given.
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            
            CalcTotals();
        }
        private void OnQuantityChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            
            CalcTotals();
        }
        private void OnUnitPriceChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            
            CalcTotals();
        }
        private void OnProductChanged()
        {
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }
            
            // A ProductId of Guid.Empty, or a product the context cannot find, gives a null
            // Product, and the line keeps its current description and prices.
            if (this.Product == null)
            {
                return;
            }

            // The description is overwritten with the product's text on every product change,
            // replacing whatever the line held.
            Description = Product.Description;
            // Both setters below would each call CalcTotals. With the depth raised from 0 to 1,
            // both calls return early; it then drops back to 0, and the single CalcTotals in
            // finally uses the new cost and price together.
            SuspendCalcTotals();
            try
            {
                ProductUnitCost = Product.UnitCost;
                // The price is looked up from the product with the template's price group, the
                // product's tax rate and the template's tax calculation method.
                UnitPrice = ProductPriceHelper.GetProductPrice(Product, JobTemplate.PriceGroup, Product.TaxRate.Rate, JobTemplate.TaxCalculationMethodId);
            }
            finally
            {
                // Resuming in finally restores the depth even when the price lookup throws, so
                // totals are not left blocked; CalcTotals then works with whatever values were
                // assigned.
                ResumeCalcTotals();
                CalcTotals();
            }
        }
        
        /// <summary>
        /// After a revert restores earlier values, tells the template and the task, where found,
        /// that their materials totals changed, since this line's amounts may differ now.
        /// </summary>
        protected override void OnReverted(DomainContext context)
        {
            RaiseJobMaterialsTotalsChanged();
            RaiseJobTaskMaterialsTotalsChanged();
        }

        /// <summary>
        /// With no DomainContext or no template the getter returns null and nothing is raised.
        /// </summary>
        private void RaiseJobMaterialsTotalsChanged()
        {
            JobTemplate?.RaiseMaterialsTotalsChanged();
        }

        private void RaiseJobTaskMaterialsTotalsChanged()
        {
            JobTemplateTask?.RaiseMaterialsTotalsChanged();
        }
        
        /// <summary>
        /// Calls nest: two Suspend calls need two Resume calls before CalcTotals runs again.
        /// </summary>
        public void SuspendCalcTotals()
        {
            _suspendCalcTotalCount++;
        }
        
        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount--;
        }
        
        
        /// <summary>
        /// Recomputes the line's money values and then notifies the parents; it returns without
        /// changes while suspended, or when the template or product cannot be resolved, for example
        /// when detached or when a key is Guid.Empty.
        /// </summary>
        public void CalcTotals()
        {
            
            if (_suspendCalcTotalCount != 0)
            {
                return;
            }
            
            if (JobTemplate == null)
            {
                return;
            }
            
            if (Product == null)
            {
                return;
            }
            
            // Example: UnitPrice 12.50 and Quantity 3 give Amount = Round(37.50), and
            // ProductUnitCost 8 gives CostAmount = Round(24); each product is rounded by
            // CurrencyHelper before anything else uses it.
            Amount = CurrencyHelper.Round(UnitPrice*Quantity);
            CostAmount = CurrencyHelper.Round(ProductUnitCost*Quantity);
            // Tax is taken out of Amount with the product's rate and the template's method before
            // the cost is subtracted; if RemoveTax returns 34.09 for 37.50, GrossProfit is 34.09 −
            // 24.00 = 10.09.
            decimal amountEx = TaxHelper.RemoveTax(Amount,Product.TaxRate.Rate, JobTemplate.TaxCalculationMethodId);
            GrossProfit = amountEx - CostAmount;
            
            // Raised only after all three values are stored, so the template and the task are
            // notified once this line's totals agree with each other.
            RaiseJobMaterialsTotalsChanged();
            RaiseJobTaskMaterialsTotalsChanged();
        }
        
        /// <summary>
        /// Re-reads the price with the same inputs as OnProductChanged; when attached, a changed
        /// UnitPrice triggers CalcTotals through its setter, and an unchanged one does nothing.
        /// </summary>
        public void RefreshUnitPrice()
        {
            UnitPrice = ProductPriceHelper.GetProductPrice(Product, JobTemplate.PriceGroup, Product.TaxRate.Rate, JobTemplate.TaxCalculationMethodId);
        }
        #region Metadata

        /// <summary>
        /// Attribute holder named by the class-level Metadata attribute; only these three members
        /// carry ValueRequired, and their descriptions come from AppStrings.
        /// </summary>
        public class JobTemplateProductEntityMetadata
        {
            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.Product))]
            public ProductEntity Product { get; set; }
            
            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.Description))]
            public string Description { get; set; }
            
            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.Quantity))]
            public decimal Quantity { get; set; }
        }
        #endregion
    }
}
