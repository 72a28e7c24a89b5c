/*
 * Defines a bill-of-materials component record and its change-set wrapper. Each property setter
 * returns early when the value is unchanged; otherwise it raises PropertyChanging, stores the
 * field, then raises PropertyChanged. The four foreign-key setters also notify the related parent
 * entities that the DomainContext can find, under "BOMComponents", both before and after the
 * change. The navigation properties hold no state of their own. They resolve parents from the
 * current key through the DomainContext and write back only through the key setters, so key fields
 * are the single source of truth. Lookups and parent notifications happen only while the entity is
 * attached to a DomainContext.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JalneTia;

namespace JalneTia
{
    /// <summary>Defines the <see cref="BOMComponentEntity"/> entity.</summary>
    [JsonObject(MemberSerialization.OptOut)]
    
    public class BOMComponentEntity : Entity
    {
        #region Private Fields
        /// <summary>
        /// Non-nullable link to the parent BOM; Guid.Empty means no BOM, since the BOM getter
        /// returns null for the default value.
        /// </summary>
        private System.Guid _BOMId;
        private System.Guid _Id;
        /// <summary>
        /// Stored as a plain int with no range check in this class; any value is accepted and
        /// raises notifications.
        /// </summary>
        private int _CostType;
        /// <summary>
        /// Nullable so that "no value" (null) differs from zero; setting 0 over null counts as a
        /// change.
        /// </summary>
        private System.Nullable<decimal> _MiscCost;
        private System.Nullable<decimal> _MiscPrice;
        private string _Description;
        private decimal _Quantity;
        private int _SortOrder;
        /// <summary>
        /// Nullable foreign keys: null means no related Product, WorkType or TaxRate, and the
        /// matching navigation getter then returns null without a lookup.
        /// </summary>
        private System.Nullable<System.Guid> _ProductId;
        private System.Nullable<System.Guid> _WorkTypeId;
        private System.Nullable<System.Guid> _MiscTaxRateId;
        #endregion
        #region Public Properties

        /// <summary>
        /// Returns the boxed Id; navigation setters on other entities unbox this with a Guid cast.
        /// </summary>
        public override Object Key
        {
            get { return Id; }
        }
        #region BOMId
            /// <summary>Gets or sets the BOMId.</summary>
            [JsonProperty]
            [DataMember]
                    public System.Guid BOMId {
            get { return _BOMId; }
            set
            {
                // Equal values leave without any notification, so repeated assignments of the same
                // key are free and raise nothing.
                if (_BOMId == value)
                {
                    return;
                }

                // Both parents are resolved before the field is overwritten, because after the
                // assignment the old key is gone and the old parent could no longer be found; when
                // detached, both stay null and only this entity's notifications fire.
                Entity realtedToOldBOMEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(BOMEntity), this._BOMId);
                Entity realtedToNewBOMEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(BOMEntity), value);

                // "BOM" is announced with "BOMId" because the BOM navigation property is derived
                // purely from this key.
                this.RaisePropertyChanging("BOMId");
                this.RaisePropertyChanging("BOM");
                // The old parent is told its component collection is about to change, since this
                // component is leaving it.
                if (realtedToOldBOMEntity != null)
                {
                    realtedToOldBOMEntity.RaisePropertyChanging("BOMComponents");
                }
                if (realtedToNewBOMEntity != null)
                {
                    realtedToNewBOMEntity.RaisePropertyChanging("BOMComponents");
                }
                // The field changes strictly between the Changing and Changed groups so that
                // listeners see the old value in Changing handlers and the new value in Changed
                // handlers.
                _BOMId = value;

                // The Changed events mirror the Changing events in the same order: own key, own
                // navigation, old parent, new parent.
                this.RaisePropertyChanged("BOMId");
                this.RaisePropertyChanged("BOM");
                if (realtedToOldBOMEntity != null)
                {
                    realtedToOldBOMEntity.RaisePropertyChanged("BOMComponents");
                }
                if (realtedToNewBOMEntity != null)
                {
                    realtedToNewBOMEntity.RaisePropertyChanged("BOMComponents");
                }
            }
        }
        #endregion
        #region Id
            /// <summary>Gets or sets the Id.</summary>
            [JsonProperty]
            [DataMember]
                    public System.Guid Id {
            get { return _Id; }
            set
            {
                // The equality check comes before the attachment check, so assigning an attached
                // entity its current Id does not throw.
                if (_Id == value)
                {
                    return;
                }

                #region Enforce key immutability on attached entities
                // An attached entity is indexed by its key in the DomainContext, so changing Id
                // there throws; a detached entity (DomainContext null) may be given any Id.
                if (this.DomainContext != null)
                {
                    throw new Exception(KeyPropertyChangeError);
                }
                #endregion
                this.RaisePropertyChanging("Id");
                _Id = value;

                this.RaisePropertyChanged("Id");
            }
        }
        #endregion
        #region CostType
            /// <summary>Gets or sets the CostType.</summary>
            [JsonProperty]
            [DataMember]
                    public int CostType {
            get { return _CostType; }
            set
            {
                if (_CostType == value)
                {
                    return;
                }

                this.RaisePropertyChanging("CostType");
                _CostType = value;

                this.RaisePropertyChanged("CostType");
            }
        }
        #endregion
        #region MiscCost
            /// <summary>Gets or sets the MiscCost.</summary>
            [JsonProperty]
            [DataMember]
                    public System.Nullable<decimal> MiscCost {
            get { return _MiscCost; }
            set
            {
                // Nullable decimal equality: null equals null, but null and 0 differ, so switching
                // between them raises notifications.
                if (_MiscCost == value)
                {
                    return;
                }

                this.RaisePropertyChanging("MiscCost");
                _MiscCost = value;

                this.RaisePropertyChanged("MiscCost");
            }
        }
        #endregion
        #region MiscPrice
            /// <summary>Gets or sets the MiscPrice.</summary>
            [JsonProperty]
            [DataMember]
                    public System.Nullable<decimal> MiscPrice {
            get { return _MiscPrice; }
            set
            {
                if (_MiscPrice == value)
                {
                    return;
                }

                this.RaisePropertyChanging("MiscPrice");
                _MiscPrice = value;

                this.RaisePropertyChanged("MiscPrice");
            }
        }
        #endregion
        #region Description
            /// <summary>Gets or sets the Description.</summary>
            [JsonProperty]
            [DataMember]
                    public string Description {
            get { return _Description; }
            set
            {
                // String == compares by content, so assigning an equal but different string
                // instance raises nothing; null and "" count as different.
                if (_Description == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Description");
                _Description = value;

                this.RaisePropertyChanged("Description");
            }
        }
        #endregion
        #region Quantity
            /// <summary>Gets or sets the Quantity.</summary>
            [JsonProperty]
            [DataMember]
                    public decimal Quantity {
            get { return _Quantity; }
            set
            {
                // Decimal equality ignores scale: assigning 1.00m when 1.0m is stored is treated
                // as equal, so nothing is raised and the old scale is kept.
                if (_Quantity == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Quantity");
                _Quantity = value;

                this.RaisePropertyChanged("Quantity");
            }
        }
        #endregion
        #region SortOrder
            /// <summary>Gets or sets the SortOrder.</summary>
            [JsonProperty]
            [DataMember]
                    public int SortOrder {
            get { return _SortOrder; }
            set
            {
                if (_SortOrder == value)
                {
                    return;
                }

                this.RaisePropertyChanging("SortOrder");
                _SortOrder = value;

                this.RaisePropertyChanged("SortOrder");
            }
        }
        #endregion
        #region ProductId
            /// <summary>Gets or sets the ProductId.</summary>
            [JsonProperty]
            [DataMember]
                    public System.Nullable<System.Guid> ProductId {
            get { return _ProductId; }
            set
            {
                // Same notification pattern as BOMId, but the key is nullable, so null may be
                // passed to the lookups when moving to or from "no product".
                if (_ProductId == value)
                {
                    return;
                }

                // Old and new ProductEntity parents are looked up while the old key is still
                // stored, so both can be notified about "BOMComponents".
                Entity realtedToOldProductEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(ProductEntity), this._ProductId);
                Entity realtedToNewProductEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(ProductEntity), value);

                this.RaisePropertyChanging("ProductId");
                this.RaisePropertyChanging("Product");
                if (realtedToOldProductEntity != null)
                {
                    realtedToOldProductEntity.RaisePropertyChanging("BOMComponents");
                }
                if (realtedToNewProductEntity != null)
                {
                    realtedToNewProductEntity.RaisePropertyChanging("BOMComponents");
                }
                _ProductId = value;

                this.RaisePropertyChanged("ProductId");
                this.RaisePropertyChanged("Product");
                if (realtedToOldProductEntity != null)
                {
                    realtedToOldProductEntity.RaisePropertyChanged("BOMComponents");
                }
                if (realtedToNewProductEntity != null)
                {
                    realtedToNewProductEntity.RaisePropertyChanged("BOMComponents");
                }
            }
        }
        #endregion
        #region WorkTypeId
            /// <summary>Gets or sets the WorkTypeId.</summary>
            [JsonProperty]
            [DataMember]
                    public System.Nullable<System.Guid> WorkTypeId {
            get { return _WorkTypeId; }
            set
            {
                if (_WorkTypeId == value)
                {
                    return;
                }

                // WorkType lookups follow the same order as ProductId: resolve the old and new
                // parents first, then raise Changing, store, and raise Changed.
                Entity realtedToOldWorkTypeEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), this._WorkTypeId);
                Entity realtedToNewWorkTypeEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value);

                this.RaisePropertyChanging("WorkTypeId");
                this.RaisePropertyChanging("WorkType");
                if (realtedToOldWorkTypeEntity != null)
                {
                    realtedToOldWorkTypeEntity.RaisePropertyChanging("BOMComponents");
                }
                if (realtedToNewWorkTypeEntity != null)
                {
                    realtedToNewWorkTypeEntity.RaisePropertyChanging("BOMComponents");
                }
                _WorkTypeId = value;

                this.RaisePropertyChanged("WorkTypeId");
                this.RaisePropertyChanged("WorkType");
                if (realtedToOldWorkTypeEntity != null)
                {
                    realtedToOldWorkTypeEntity.RaisePropertyChanged("BOMComponents");
                }
                if (realtedToNewWorkTypeEntity != null)
                {
                    realtedToNewWorkTypeEntity.RaisePropertyChanged("BOMComponents");
                }
            }
        }
        #endregion
        #region MiscTaxRateId
            /// <summary>Gets or sets the MiscTaxRateId.</summary>
            [JsonProperty]
            [DataMember]
                    public System.Nullable<System.Guid> MiscTaxRateId {
            get { return _MiscTaxRateId; }
            set
            {
                if (_MiscTaxRateId == value)
                {
                    return;
                }

                // The navigation property announced here is "MiscTaxRate", not
                // "MiscTaxRateId"-derived naming like "TaxRate"; the parent type looked up is
                // TaxRateEntity.
                Entity realtedToOldTaxRateEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(TaxRateEntity), this._MiscTaxRateId);
                Entity realtedToNewTaxRateEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(TaxRateEntity), value);

                this.RaisePropertyChanging("MiscTaxRateId");
                this.RaisePropertyChanging("MiscTaxRate");
                if (realtedToOldTaxRateEntity != null)
                {
                    realtedToOldTaxRateEntity.RaisePropertyChanging("BOMComponents");
                }
                if (realtedToNewTaxRateEntity != null)
                {
                    realtedToNewTaxRateEntity.RaisePropertyChanging("BOMComponents");
                }
                _MiscTaxRateId = value;

                this.RaisePropertyChanged("MiscTaxRateId");
                this.RaisePropertyChanged("MiscTaxRate");
                if (realtedToOldTaxRateEntity != null)
                {
                    realtedToOldTaxRateEntity.RaisePropertyChanged("BOMComponents");
                }
                if (realtedToNewTaxRateEntity != null)
                {
                    realtedToNewTaxRateEntity.RaisePropertyChanged("BOMComponents");
                }
            }
        }
        #endregion

        #endregion
        #region Navigation Properties

        /// <summary>Gets or sets the <see cref="BOMEntity"/> (many-to-one) with foreign key property BOMId
        /// and associated principal key property Id.</summary>
        public BOMEntity BOM
        {
            get
            {
                // Guid.Empty is treated as "no BOM" because this key is not nullable; a detached
                // entity also yields null rather than failing.
                if (this.DomainContext == null || this.BOMId == default(System.Guid))
                { 
                    return null;
                }
                // The parent is not cached; every read performs a fresh lookup by (type, key) in
                // the DomainContext.
                return this.DomainContext.FindEntityByEntityKey<BOMEntity>(new EntityKey(typeof(BOMEntity), this.BOMId));
            }
            set
            {
                // The comparison is against the freshly looked-up current parent, so assigning the
                // BOM already linked returns without any change.
                if (BOM == value)
                {
                    return;
                }

                if (value != null)
                {
                    // Both entities must be attached to the same DomainContext, because only the
                    // key is stored and it must resolve in this entity's context; a detached value
                    // or detached self throws.
                    if(value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    
                    // Unboxes the parent's Key to Guid and writes it through BOMId, which raises
                    // all key, navigation and parent notifications.
                    this.BOMId = (System.Guid)value.Key;
                }
                else
                {
                    // Clearing stores Guid.Empty, which the getter then reads as no BOM.
                    this.BOMId = default(System.Guid);
                }
                // Raised after the key setter has already sent its own Changing/Changed pair for
                // "BOM", so listeners receive this Changed once more.
                this.RaisePropertyChanged("BOM");
            }
        }
        /// <summary>Gets or sets the <see cref="TaxRateEntity"/> (many-to-one) with foreign key property MiscTaxRateId
        /// and associated principal key property Id.</summary>
        public TaxRateEntity MiscTaxRate
        {
            get
            {
                // Null key or a detached entity yields null without a lookup.
                if (this.DomainContext == null || this.MiscTaxRateId == null)
                { 
                    return null;
                }
                // Resolves the tax-rate parent fresh from the DomainContext each time it is read.
                return this.DomainContext.FindEntityByEntityKey<TaxRateEntity>(new EntityKey(typeof(TaxRateEntity), this.MiscTaxRateId));
            }
            set
            {
                if (MiscTaxRate == value)
                {
                    return;
                }

                if (value != null)
                {
                    if(value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    
                    // The boxed Guid Key unboxes directly to a nullable Guid, and MiscTaxRateId
                    // raises the related notifications.
                    this.MiscTaxRateId = (System.Nullable<System.Guid>)value.Key;
                }
                else
                {
                    // Assigning null clears the key to null, so both the key and the navigation
                    // then read as empty.
                    this.MiscTaxRateId = default(System.Nullable<System.Guid>);
                }
                this.RaisePropertyChanged("MiscTaxRate");
            }
        }
        /// <summary>Gets or sets the <see cref="ProductEntity"/> (many-to-one) with foreign key property ProductId
        /// and associated principal key property Id.</summary>
        public ProductEntity Product
        {
            get
            {
                // Same rule as MiscTaxRate: no context or a null key means no product.
                if (this.DomainContext == null || this.ProductId == null)
                { 
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), this.ProductId));
            }
            set
            {
                if (Product == value)
                {
                    return;
                }

                if (value != null)
                {
                    if(value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    
                    // Writing through ProductId, not the field, ensures the old and new
                    // ProductEntity parents are told about "BOMComponents".
                    this.ProductId = (System.Nullable<System.Guid>)value.Key;
                }
                else
                {
                    this.ProductId = default(System.Nullable<System.Guid>);
                }
                this.RaisePropertyChanged("Product");
            }
        }
        /// <summary>Gets or sets the <see cref="WorkTypeEntity"/> (many-to-one) with foreign key property WorkTypeId
        /// and associated principal key property Id.</summary>
        public WorkTypeEntity WorkType
        {
            get
            {
                // Same rule as MiscTaxRate: no context or a null key means no work type.
                if (this.DomainContext == null || this.WorkTypeId == null)
                { 
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), this.WorkTypeId));
            }
            set
            {
                if (WorkType == value)
                {
                    return;
                }

                if (value != null)
                {
                    if(value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    
                    // Writing through WorkTypeId lets that setter notify both the old and new
                    // work-type parents.
                    this.WorkTypeId = (System.Nullable<System.Guid>)value.Key;
                }
                else
                {
                    this.WorkTypeId = default(System.Nullable<System.Guid>);
                }
                this.RaisePropertyChanged("WorkType");
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Notifies each parent this component currently points at, across all four relations, that
        /// its "BOMComponents" collection changed; it reads the raw fields and so raises no
        /// notifications of its own.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // The non-nullable BOM key is passed even when it is Guid.Empty; the nullable keys may
            // be passed as null.
            RaiseParentCollectionChanged(context, this._BOMId, typeof(BOMEntity), "BOMComponents");
            RaiseParentCollectionChanged(context, this._ProductId, typeof(ProductEntity), "BOMComponents");
            RaiseParentCollectionChanged(context, this._WorkTypeId, typeof(WorkTypeEntity), "BOMComponents");
            RaiseParentCollectionChanged(context, this._MiscTaxRateId, typeof(TaxRateEntity), "BOMComponents");
        }
        #endregion
    }
}
namespace JalneTia
{
    /// <summary>Defines the BOMComponentEntityChangeSet entity.</summary>
    public class BOMComponentEntityChangeSet : IEntityChangeSet
    {
        #region Public Properties
        /// <summary>
        /// Typed pair of current and original snapshots of one component; either may be null.
        /// </summary>
        public BOMComponentEntity CurrentEntity { get; set; }
        public BOMComponentEntity OriginalEntity { get; set; }
        /// <summary>
        /// The explicit interface members expose the typed properties as Entity; assigning an
        /// Entity of another type throws InvalidCastException, while null passes through.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity 
        { 
            get
            {
               return this.CurrentEntity;
            }
            set
            {
               this.CurrentEntity = (BOMComponentEntity)value;
            } 
        }
        Entity IEntityChangeSet.OriginalEntity 
        { 
            get
            {
               return this.OriginalEntity;
            }
            set
            {
               this.OriginalEntity = (BOMComponentEntity)value;
            } 
        }
        #endregion

    }
}
