/*
 * Defines a product record that raises change notifications and resolves its related records
 * through the DomainContext it is attached to. Each setter first compares with its backing field.
 * Only on a real change does it raise a changing notification, store the value, then raise a
 * changed notification. The four foreign-key setters also notify the old and new parent's Products
 * list. Navigation properties turn an id into an entity by key lookup in the same context, while
 * child collections scan a whole entity set for rows whose ProductId equals this Key. A nested
 * metadata class supplies validation rules and labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia;

/// <summary>
/// Product
/// </summary>
[Metadata(typeof(ProductEntity.ProductEntityMetadata))]
public class ProductEntity : Entity
{
    /// <summary>
    /// Backing fields hold the stored values. Each public setter compares against its field first,
    /// so assigning an equal value raises no notifications at all.
    /// </summary>
    private Guid _Id;
    private Guid _SupplierId;
    private string _ProductCode;
    private string _Description;
    private string _UnitOfMeasure;
    private decimal _UnitCost;
    private int _PricingMethod;
    private bool _IsTaxInclusive;
    private string _AccountingCode;
    private string _PurchaseAccountingCode;
    private bool _IsArchived;
    /// <summary>
    /// Only the product group id is nullable, so an unassigned group is null. The supplier and tax
    /// rate navigation getters instead treat Guid.Empty as meaning no link.
    /// </summary>
    private Nullable<Guid> _ProductGroupId;
    private Guid _TaxRateId;
    private Guid _PurchaseTaxRateId;

    /// <summary>
    /// Key exposes Id boxed as object. The navigation setters and child collections cast it back
    /// with (Guid) before comparing foreign keys against it.
    /// </summary>
    public override object Key
    {
        get
        {
            return Id;
        }
    }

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
            // Id may change only while the entity is detached. Once a DomainContext is set, any
            // different value throws KeyPropertyChangeError before a notification is raised or the
            // field is touched.
            if (_Id != value)
            {
                if (this.DomainContext != null)
                    throw new Exception(Entity.KeyPropertyChangeError);

                this.RaisePropertyChanging("Id");

                _Id = value;

                this.RaisePropertyChanged("Id");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public Guid SupplierId
    {
        get
        {
            return _SupplierId;
        }

        set
        {
            if (_SupplierId != value)
            {
                // Both parents are looked up before the field changes, because the old supplier
                // can only be found while _SupplierId still holds the old key. Without a context
                // both stay null, and only this entity's own notifications fire.
                var oldParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(SupplierEntity), _SupplierId) : null;
                var newParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(SupplierEntity), value) : null;

                // All changing notifications go out before the assignment and all changed
                // notifications after it, in the same order: this entity's id name, its navigation
                // name, the old parent's Products, then the new parent's Products.
                this.RaisePropertyChanging("SupplierId");
                this.RaisePropertyChanging("Supplier");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanging("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanging("Products");
        
                _SupplierId = value;

                this.RaisePropertyChanged("SupplierId");
                this.RaisePropertyChanged("Supplier");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanged("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanged("Products");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public string ProductCode
    {
        get
        {
            return _ProductCode;
        }

        set
        {
            // Plain scalar setter: notifications fire only on a real change, and no derived
            // property or parent is involved.
            if (_ProductCode != value)
            {
                this.RaisePropertyChanging("ProductCode");

                _ProductCode = value;

                this.RaisePropertyChanged("ProductCode");
            }
        }
    }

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
                this.RaisePropertyChanging("Description");

                _Description = value;

                this.RaisePropertyChanged("Description");

                // DescriptionAndUnitOfMeasure is built from Description, so that derived property
                // gets its own changed notification after Description's.
                this.OnDescriptionChanged();
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public string UnitOfMeasure
    {
        get
        {
            return _UnitOfMeasure;
        }

        set
        {
            if (_UnitOfMeasure != value)
            {
                this.RaisePropertyChanging("UnitOfMeasure");

                _UnitOfMeasure = value;

                this.RaisePropertyChanged("UnitOfMeasure");

                // UnitOfMeasure also feeds DescriptionAndUnitOfMeasure, so the same derived
                // notification is raised here.
                this.OnUnitOfMeasureChanged();
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public decimal UnitCost
    {
        get
        {
            return _UnitCost;
        }

        set
        {
            if (_UnitCost != value)
            {
                this.RaisePropertyChanging("UnitCost");

                _UnitCost = value;

                this.RaisePropertyChanged("UnitCost");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public int PricingMethod
    {
        get
        {
            return _PricingMethod;
        }

        set
        {
            if (_PricingMethod != value)
            {
                this.RaisePropertyChanging("PricingMethod");

                _PricingMethod = value;

                this.RaisePropertyChanged("PricingMethod");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public bool IsTaxInclusive
    {
        get
        {
            return _IsTaxInclusive;
        }

        set
        {
            if (_IsTaxInclusive != value)
            {
                this.RaisePropertyChanging("IsTaxInclusive");

                _IsTaxInclusive = value;

                this.RaisePropertyChanged("IsTaxInclusive");

                // TaxCalculationMethodId is computed from IsTaxInclusive, so its change is
                // announced after IsTaxInclusive's own.
                this.OnIsTaxInclusiveChanged();
            }
        }
    }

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
                this.RaisePropertyChanging("AccountingCode");

                _AccountingCode = value;

                this.RaisePropertyChanged("AccountingCode");
            }
        }
    }
    
    [JsonProperty]
    [DataMember]
    public string PurchaseAccountingCode
    {
        get
        {
            return _PurchaseAccountingCode;
        }

        set
        {
            if (_PurchaseAccountingCode != value)
            {
                this.RaisePropertyChanging("PurchaseAccountingCode");

                _PurchaseAccountingCode = value;

                this.RaisePropertyChanged("PurchaseAccountingCode");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public bool IsArchived
    {
        get
        {
            return _IsArchived;
        }

        set
        {
            if (_IsArchived != value)
            {
                this.RaisePropertyChanging("IsArchived");

                _IsArchived = value;

                this.RaisePropertyChanged("IsArchived");
            }
        }
    }
    
    [JsonProperty]
    [DataMember]
    public Nullable<Guid> ProductGroupId
    {
        get
        {
            return _ProductGroupId;
        }

        set
        {
            if (_ProductGroupId != value)
            {
                // This follows the same sequence as SupplierId, except the key is nullable. A null
                // id is passed as is to FindEntityByKey for the lookup of an old or new group.
                var oldParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(ProductGroupEntity), _ProductGroupId) : null;
                var newParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(ProductGroupEntity), value) : null;

                this.RaisePropertyChanging("ProductGroupId");
                this.RaisePropertyChanging("ProductGroup");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanging("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanging("Products");
        
                _ProductGroupId = value;

                this.RaisePropertyChanged("ProductGroupId");
                this.RaisePropertyChanged("ProductGroup");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanged("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanged("Products");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public Guid TaxRateId
    {
        get
        {
            return _TaxRateId;
        }

        set
        {
            if (_TaxRateId != value)
            {
                // Both tax rate ids refer to TaxRateEntity and both notify that rate's Products
                // list. A rate used for sales and purchases is therefore notified through either
                // id.
                var oldParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(TaxRateEntity), _TaxRateId) : null;
                var newParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(TaxRateEntity), value) : null;

                this.RaisePropertyChanging("TaxRateId");
                this.RaisePropertyChanging("TaxRate");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanging("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanging("Products");
        
                _TaxRateId = value;

                this.RaisePropertyChanged("TaxRateId");
                this.RaisePropertyChanged("TaxRate");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanged("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanged("Products");
            }
        }
    }
    
    [JsonProperty]
    [DataMember]
    public Guid PurchaseTaxRateId
    {
        get
        {
            return _PurchaseTaxRateId;
        }

        set
        {
            if (_PurchaseTaxRateId != value)
            {
                // Mirrors TaxRateId for the purchase side: old and new rates are found before the
                // field changes, then notified around the assignment.
                var oldParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(TaxRateEntity), _PurchaseTaxRateId) : null;
                var newParentEntity = DomainContext != null ? DomainContext.FindEntityByKey(typeof(TaxRateEntity), value) : null;

                this.RaisePropertyChanging("PurchaseTaxRateId");
                this.RaisePropertyChanging("PurchaseTaxRate");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanging("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanging("Products");
        
                _PurchaseTaxRateId = value;

                this.RaisePropertyChanged("PurchaseTaxRateId");
                this.RaisePropertyChanged("PurchaseTaxRate");

                if (oldParentEntity != null)
                    oldParentEntity.RaisePropertyChanged("Products");

                if (newParentEntity != null)
                    newParentEntity.RaisePropertyChanged("Products");
            }
        }
    }
    
    public ProductGroupEntity ProductGroup
    {
        get
        {
            // Returns null when detached or when no group id is set. Otherwise the result is
            // whatever the context finds for the key built from ProductGroupId.
            if (DomainContext != null && ProductGroupId.HasValue)
                return DomainContext.FindEntityByEntityKey<ProductGroupEntity>(new EntityKey(typeof(ProductGroupEntity), ProductGroupId));

            return null;
        }

        set 
        {
            // Compares through the getter, so on a detached entity the current value reads as null
            // and assigning null does nothing.
            if (ProductGroup != value)
            {
                if (value != null)
                {
                    // A non-null group must belong to the same non-null DomainContext as this
                    // product. Otherwise NavigationPropertyDomainContextError is thrown and the id
                    // is left unchanged.
                    if (value.DomainContext == null ||
                        DomainContext == null ||
                        (value.DomainContext != DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }

                    // Assigning the id runs the ProductGroupId setter, which raises the id,
                    // navigation and parent Products notifications. The ProductGroup changed
                    // notification below is raised after those.
                    ProductGroupId = (Nullable<Guid>)value.Key;
                }
                else
                {
                    // Clearing the group stores null, which the getter then reports as no group.
                    ProductGroupId = default(Nullable<Guid>);
                }

                this.RaisePropertyChanged("ProductGroup");
            }
        }
    }
    
    public SupplierEntity Supplier
    {
        get
        {
            // Guid.Empty means no supplier, so the getter returns null for it even when the
            // product is attached.
            if (DomainContext != null && SupplierId != default(Guid))
                return DomainContext.FindEntityByEntityKey<SupplierEntity>(new EntityKey(typeof(SupplierEntity), SupplierId));

            return null;
        }

        set 
        {
            if (Supplier != value)
            {
                if (value != null)
                {
                    if (value.DomainContext == null ||
                        DomainContext == null ||
                        (value.DomainContext != DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }

                    SupplierId = (Guid)value.Key;
                }
                else
                {
                    // Clearing stores Guid.Empty, which the getter then reads as no supplier.
                    SupplierId = default(Guid);
                }

                this.RaisePropertyChanged("Supplier");
            }
        }
    }
    
    public TaxRateEntity TaxRate
    {
        get
        {
            // Uses the same Guid.Empty rule as Supplier, so a zero TaxRateId yields null without a
            // lookup.
            if (DomainContext != null && TaxRateId != default(Guid))
                return DomainContext.FindEntityByEntityKey<TaxRateEntity>(new EntityKey(typeof(TaxRateEntity), TaxRateId));

            return null;
        }

        set 
        {
            if (TaxRate != value)
            {
                if (value != null)
                {
                    if (value.DomainContext == null ||
                        DomainContext == null ||
                        (value.DomainContext != DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }

                    TaxRateId = (Guid)value.Key;
                }
                else
                {
                    TaxRateId = default(Guid);
                }

                this.RaisePropertyChanged("TaxRate");
            }
        }
    }
    
    public TaxRateEntity PurchaseTaxRate
    {
        get
        {
            // Uses the same Guid.Empty rule for the purchase tax rate.
            if (DomainContext != null && PurchaseTaxRateId != default(Guid))
                return DomainContext.FindEntityByEntityKey<TaxRateEntity>(new EntityKey(typeof(TaxRateEntity), PurchaseTaxRateId));

            return null;
        }

        set 
        {
            if (PurchaseTaxRate != value)
            {
                if (value != null)
                {
                    if (value.DomainContext == null ||
                        DomainContext == null ||
                        (value.DomainContext != DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }

                    PurchaseTaxRateId = (Guid)value.Key;
                }
                else
                {
                    PurchaseTaxRateId = default(Guid);
                }

                this.RaisePropertyChanged("PurchaseTaxRate");
            }
        }
    }
    
    public IEnumerable<BOMComponentEntity> BOMComponents
    {
        get
        {
            // Builds a snapshot list by scanning every BOMComponentEntity in the context and
            // keeping those whose ProductId equals this Key. The loop dereferences DomainContext,
            // so the product must be attached. The other list-based child collections below follow
            // this same pattern.
            var result = new List<BOMComponentEntity>();

            foreach (BOMComponentEntity entity in this.DomainContext.GetEntitySet<BOMComponentEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<EstimateBOMLineEntity> EstimateBOMLines
    {
        get
        {
            var result = new List<EstimateBOMLineEntity>();

            foreach (EstimateBOMLineEntity entity in this.DomainContext.GetEntitySet<EstimateBOMLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<EstimateLineEntity> EstimateLines
    {
        get
        {
            var result = new List<EstimateLineEntity>();

            foreach (EstimateLineEntity entity in this.DomainContext.GetEntitySet<EstimateLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<InvoiceLineEntity> InvoiceLines
    {
        get
        {
            var result = new List<InvoiceLineEntity>();

            foreach (InvoiceLineEntity entity in this.DomainContext.GetEntitySet<InvoiceLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<JobProductEntity> JobProducts
    {
        get
        {
            var result = new List<JobProductEntity>();

            foreach (JobProductEntity entity in this.DomainContext.GetEntitySet<JobProductEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<ProductPriceEntity> ProductPrices
    {
        get
        {
            // Unlike the other collections, this returns a deferred Where query. The filter runs
            // on each enumeration, so it reflects changes to the set made after the getter was
            // read.
            return this.DomainContext.GetEntitySet<ProductPriceEntity>().Where(entity => entity.ProductId == (Guid)this.Key);
        }
    }
    
    public IEnumerable<RecurringInvoiceLineEntity> RecurringInvoiceLines
    {
        get
        {
            var result = new List<RecurringInvoiceLineEntity>();

            foreach (RecurringInvoiceLineEntity entity in this.DomainContext.GetEntitySet<RecurringInvoiceLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<PurchaseOrderLineEntity> PurchaseOrderLines
    {
        get
        {
            var result = new List<PurchaseOrderLineEntity>();

            foreach (PurchaseOrderLineEntity entity in this.DomainContext.GetEntitySet<PurchaseOrderLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<SupplierInvoiceLineEntity> SupplierInvoiceLines
    {
        get
        {
            var result = new List<SupplierInvoiceLineEntity>();

            foreach (SupplierInvoiceLineEntity entity in this.DomainContext.GetEntitySet<SupplierInvoiceLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<EstimateTemplateBOMLineEntity> EstimateTemplateBOMLines
    {
        get
        {
            var result = new List<EstimateTemplateBOMLineEntity>();

            foreach (EstimateTemplateBOMLineEntity entity in this.DomainContext.GetEntitySet<EstimateTemplateBOMLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<EstimateTemplateLineEntity> EstimateTemplateLines
    {
        get
        {
            var result = new List<EstimateTemplateLineEntity>();

            foreach (EstimateTemplateLineEntity entity in this.DomainContext.GetEntitySet<EstimateTemplateLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<InvoiceTemplateLineEntity> InvoiceTemplateLines
    {
        get
        {
            var result = new List<InvoiceTemplateLineEntity>();

            foreach (InvoiceTemplateLineEntity entity in this.DomainContext.GetEntitySet<InvoiceTemplateLineEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    public IEnumerable<JobTemplateProductEntity> JobTemplateProducts
    {
        get
        {
            var result = new List<JobTemplateProductEntity>();

            foreach (JobTemplateProductEntity entity in this.DomainContext.GetEntitySet<JobTemplateProductEntity>())
            {
                if (entity.ProductId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }
    
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        // Announces a Products change on each of the four parent kinds, passing the backing field
        // values directly. The context comes from the caller, not from this entity's
        // DomainContext.
        this.RaiseParentCollectionChanged(context, _SupplierId, typeof(SupplierEntity), "Products");
        this.RaiseParentCollectionChanged(context, _ProductGroupId, typeof(ProductGroupEntity), "Products");
        this.RaiseParentCollectionChanged(context, _TaxRateId, typeof(TaxRateEntity), "Products");
        this.RaiseParentCollectionChanged(context, _PurchaseTaxRateId, typeof(TaxRateEntity), "Products");
    }

    private void OnDescriptionChanged()
    {
        this.RaisePropertyChanged("DescriptionAndUnitOfMeasure");
    }

    private void OnUnitOfMeasureChanged()
    {
        this.RaisePropertyChanged("DescriptionAndUnitOfMeasure");
    }

    private void OnIsTaxInclusiveChanged()
    {
        this.RaisePropertyChanged("TaxCalculationMethodId");
    }

    public string DescriptionAndUnitOfMeasure
    {
        get
        {
            // For example, Description "Bolt" with UnitOfMeasure "each" gives "Bolt - each". A
            // null unit gives "Bolt", and a null Description gives null whatever the unit is.
            if (this.Description == null)
                return null;

            if (this.UnitOfMeasure == null)
                return this.Description;

            return this.Description + " - " + this.UnitOfMeasure;
        }
    }

    public int TaxCalculationMethodId
    {
        get
        {
            // The value is derived only from IsTaxInclusive and has no backing field. Its changes
            // are announced by OnIsTaxInclusiveChanged.
            if (this.IsTaxInclusive)
                return 2; // Tax inclusive

            return 1; // Tax exclusive
        }
    }

    public bool IsNewProduct
    {
        get
        {
            // True only while the entity's state is Added. It raises no change notification of its
            // own.
            return this.EntityState == EntityState.Added;
        }
    }

    /// <summary>
    /// Carries validation and display metadata for the properties of the same names. ValueRequired
    /// and Length express rules, and each Description pairs an AppStrings resource key with its
    /// property. Supplier, TaxRate and PurchaseTaxRate are required through the navigation
    /// properties rather than their id fields.
    /// </summary>
    public class ProductEntityMetadata
    {
        [ValueRequired]
        [Length(100)]
        [Description(typeof(AppStrings), "ItemCode")]
        public string ProductCode { get; set; }

        [ValueRequired]
        [Length(1000)]
        [Description(typeof(AppStrings), "Description")]
        public string Description { get; set; }

        /// <summary>
        /// UnitOfMeasure has a length limit but no ValueRequired, so it may be left empty.
        /// DescriptionAndUnitOfMeasure handles the null case.
        /// </summary>
        [Length(100)]
        [Description(typeof(AppStrings), "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [ValueRequired]
        [Description(typeof(AppStrings), "Supplier")]
        public SupplierEntity Supplier { get; set; }

        /// <summary>
        /// UnitCost has only a label and no ValueRequired or Length rule.
        /// </summary>
        [Description(typeof(AppStrings), "UnitCost")]
        public decimal UnitCost { get; set; }

        [ValueRequired]
        [Description(typeof(AppStrings), "PricingMethod")]
        public int PricingMethod { get; set; }

        [ValueRequired]
        [Description(typeof(AppStrings), "AmountsAreTaxInclusive")]
        public bool IsTaxInclusive { get; set; }

        [Length(100)]
        [Description(typeof(AppStrings), "AccountingCode")]
        public string AccountingCode { get; set; }

        [Length(100)]
        [Description(typeof(AppStrings), "PurchasesAccount")]
        public string PurchaseAccountingCode { get; set; }

        [ValueRequired]
        [Description(typeof(AppStrings), "TaxRate")]
        public TaxRateEntity TaxRate { get; set; }

        [ValueRequired]
        [Description(typeof(AppStrings), "PurchasesTaxRate")]
        public TaxRateEntity PurchaseTaxRate { get; set; }

    }
}

/// <summary>
/// Holds the current and original copies of one product for consumers that work through
/// IEntityChangeSet.
/// </summary>
public class ProductEntityChangeSet : IEntityChangeSet
{
    public ProductEntity CurrentEntity { get; set; }
    public ProductEntity OriginalEntity { get; set; }

    /// <summary>
    /// The explicit interface setters cast to ProductEntity. Assigning a different Entity subtype
    /// through the interface throws InvalidCastException, while null passes through unchanged.
    /// </summary>
    Entity IEntityChangeSet.CurrentEntity
    {
        get { return this.CurrentEntity; }
        set { this.CurrentEntity = (ProductEntity)value; }
    }

    Entity IEntityChangeSet.OriginalEntity
    {
        get { return this.OriginalEntity; }
        set { this.OriginalEntity = (ProductEntity)value; }
    }
}
