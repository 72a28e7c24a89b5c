/*
 * Defines two entities, product prices and promo codes, that keep their values in private fields
 * behind properties which raise a changing notification, write the field, then raise a changed
 * notification, and only when the new value differs from the stored one. Each entity exposes its
 * Guid Id as Key, and Id can't be changed once the entity has a DomainContext. Foreign-key setters
 * look up the old and new parent entities in the context and wrap the field write with
 * notifications on each parent's child collection. Navigation properties find their parent by key
 * and write through those foreign-key setters. Each entity has a change set class that holds a
 * current copy and an original copy, typed both strongly and through IEntityChangeSet.
 */
namespace JalneTia
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Runtime.Serialization;
  using Newtonsoft.Json;
  
  
  /// <summary>
  /// The 'ProductPrice' entity class.
  /// </summary>
  public class ProductPriceEntity : Entity
  {
    /// <summary>
    /// Key boxes the Guid Id as object, so any caller that needs the Guid must cast it back, as the
    /// navigation setters in this file do with a parent's Key.
    /// </summary>
    public override object Key
    {
      get { return this.Id; }
    }

    private Guid _Id;

    /// <summary>
    /// Gets or sets the 'Id' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public Guid Id
    {
      get
      {
        return this._Id;
      }
      set
      {
        // Assigning the Id that is already stored skips both the notifications and the context
        // check, so setting the current key again on an attached entity does not throw.
        if ((this._Id != value))
        {
          // A different Id throws once a DomainContext is set, because the context finds entities
          // by key. Set Id only before the entity is attached.
          if ((this.DomainContext != null))
          {
            throw new System.Exception(JalneTia.ProductPriceEntity.KeyPropertyChangeError);
          }
          // Changing is raised before the write and changed after it, so listeners can read the
          // old value first and then the new one.
          this.RaisePropertyChanging("Id");
          this._Id = value;
          this.RaisePropertyChanged("Id");
        }
      }
    }
    
    private decimal _UnitPrice;

    /// <summary>
    /// Gets or sets the 'UnitPrice' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public decimal UnitPrice
    {
      get
      {
        return this._UnitPrice;
      }
      set
      {
        // Decimal equality compares numeric value and ignores scale. Assigning 10.00m over 10.0m
        // counts as no change: no notification is raised and the stored scale stays 10.0.
        if ((this._UnitPrice != value))
        {
          this.RaisePropertyChanging("UnitPrice");
          this._UnitPrice = value;
          this.RaisePropertyChanged("UnitPrice");
        }
      }
    }
    
    private Guid _PriceGroupId;

    /// <summary>
    /// Gets or sets the 'PriceGroupId' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public Guid PriceGroupId
    {
      get
      {
        return this._PriceGroupId;
      }
      set
      {
        if ((this._PriceGroupId != value))
        {
          // Dev Express fix to raise property changing on the navigations setup as parent collection change.
          var oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), this._PriceGroupId);
          // Both parents are looked up before the field is overwritten, because the old key is
          // gone afterwards. With no DomainContext both lookups stay null and only this entity's
          // own notifications are raised.
          var newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), value);
          // PriceGroup has no field of its own and is computed from PriceGroupId, so it gets its
          // notifications here together with the key.
          this.RaisePropertyChanging("PriceGroupId");
          this.RaisePropertyChanging("PriceGroup");
          // Moving a price from group A to group B raises changing on A's ProductPrices, which
          // loses the item, and on B's ProductPrices, which gains it.
          if (oldParent != null)
          {
              oldParent.RaisePropertyChanging("ProductPrices");
          }
          if (newParent != null)
          {
              newParent.RaisePropertyChanging("ProductPrices");
          }
          // The write happens between the changing round and the changed round. The changed round
          // then repeats the same sequence: key, navigation, old parent, new parent.
          this._PriceGroupId = value;
          this.RaisePropertyChanged("PriceGroupId");
          this.RaisePropertyChanged("PriceGroup");
          if (oldParent != null)
          {
              // Dev Express fix to raise property changing on the navigations setup as parent collection change.
              oldParent.RaisePropertyChanged("ProductPrices");
          }
          if (newParent != null)
          {
              // Dev Express fix to raise property changing on the navigations setup as parent collection change.
              newParent.RaisePropertyChanged("ProductPrices");
          }
        }
      }
    }
    
    private Guid _ProductId;

    /// <summary>
    /// Gets or sets the 'ProductId' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public Guid ProductId
    {
      get
      {
        return this._ProductId;
      }
      set
      {
        if ((this._ProductId != value))
        {
          // Dev Express fix to raise property changing on the navigations setup as parent collection change.
          var oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(ProductEntity), this._ProductId);
          var newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(ProductEntity), value);
          this.RaisePropertyChanging("ProductId");
          this.RaisePropertyChanging("Product");
          if (oldParent != null)
          {
              oldParent.RaisePropertyChanging("ProductPrices");
          }
          if (newParent != null)
          {
              newParent.RaisePropertyChanging("ProductPrices");
          }
          this._ProductId = value;
          this.RaisePropertyChanged("ProductId");
          this.RaisePropertyChanged("Product");
          if (oldParent != null)
          {
              // Dev Express fix to raise property changing on the navigations setup as parent collection change.
              oldParent.RaisePropertyChanged("ProductPrices");
          }
          if (newParent != null)
          {
              // Dev Express fix to raise property changing on the navigations setup as parent collection change.
              newParent.RaisePropertyChanged("ProductPrices");
          }
        }
      }
    }
    
    public PriceGroupEntity PriceGroup
    {
      get
      {
        // With no context, or with PriceGroupId equal to default(Guid), the getter returns null
        // without a lookup. Otherwise it builds an EntityKey from the parent type and the id and
        // asks the context for it.
        if (this.DomainContext == null || this.PriceGroupId == default(Guid))
        {
          return null;
        }
          else
          {
            return this.DomainContext.FindEntityByEntityKey<JalneTia.PriceGroupEntity>(new EntityKey(typeof(JalneTia.PriceGroupEntity), this.PriceGroupId));
          }
      }
      set
      {
        // This comparison runs the getter and therefore a lookup. Assigning the parent that is
        // already resolved does nothing.
        if ((this.PriceGroup != value))
        {
          if ((value != null))
          {
            // The parent must belong to the same DomainContext as this entity. A detached parent,
            // a detached entity or two different contexts throw before any key changes.
            if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
            {
              throw new System.Exception(JalneTia.ProductPriceEntity.NavigationPropertyDomainContextError);
            }
            // Going through the PriceGroupId setter makes the parent collection notifications
            // fire. The parent's Key is unboxed to Guid.
            this.PriceGroupId = ((Guid)(value.Key));
          }
          else {
            // Assigning null resets the key to default(Guid), which the getter then reads as no
            // price group.
            this.PriceGroupId = default(Guid);
          }
          // The PriceGroupId setter has already raised changed for PriceGroup, so listeners can
          // see this notification twice for one assignment.
          this.RaisePropertyChanged("PriceGroup");
        }
      }
    }
    
    /// <summary>
    /// Works like PriceGroup but is driven by ProductId, with the same empty-key, same-context and
    /// notification rules.
    /// </summary>
    public ProductEntity Product
    {
      get
      {
        if (this.DomainContext == null || this.ProductId == default(Guid))
        {
          return null;
        }
          else
          {
            return this.DomainContext.FindEntityByEntityKey<JalneTia.ProductEntity>(new EntityKey(typeof(JalneTia.ProductEntity), this.ProductId));
          }
      }
      set
      {
        if ((this.Product != value))
        {
          if ((value != null))
          {
            if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
            {
              throw new System.Exception(JalneTia.ProductPriceEntity.NavigationPropertyDomainContextError);
            }
            this.ProductId = ((Guid)(value.Key));
          }
          else {
            this.ProductId = default(Guid);
          }
          this.RaisePropertyChanged("Product");
        }
      }
    }
    
    /// <summary>
    /// Passes the context and both raw key fields, so the price group's ProductPrices collection
    /// and the product's ProductPrices collection are both notified for this entity.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
      this.RaiseParentCollectionChanged(context, this._PriceGroupId, typeof(PriceGroupEntity), "ProductPrices");
      this.RaiseParentCollectionChanged(context, this._ProductId, typeof(ProductEntity), "ProductPrices");
    }
  }
  
  /// <summary>
  /// The strongly typed 'ProductPrices' ChangeSet class.
  /// </summary>
  public class ProductPriceEntityChangeSet : IEntityChangeSet
  {
    /// <summary>
    /// The interface properties below cast any Entity to ProductPriceEntity. Assigning another
    /// entity type through IEntityChangeSet throws InvalidCastException, while null passes through
    /// the cast.
    /// </summary>
    public ProductPriceEntity CurrentEntity { get; set; }
    public ProductPriceEntity OriginalEntity { get; set; }
    Entity IEntityChangeSet.CurrentEntity { get { return this.CurrentEntity; } set { this.CurrentEntity = ((JalneTia.ProductPriceEntity)(value)); } }
    Entity IEntityChangeSet.OriginalEntity { get { return this.OriginalEntity; } set { this.OriginalEntity = ((JalneTia.ProductPriceEntity)(value)); } }
  }
  
  /// <summary>
  /// The 'PromoCode' entity class.
  /// </summary>
  public class PromoCodeEntity : Entity
  {
    public override object Key
    {
      get { return this.Id; }
    }

    private Guid _Id;

    /// <summary>
    /// Gets or sets the 'Id' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public Guid Id
    {
      get
      {
        return this._Id;
      }
      set
      {
        if ((this._Id != value))
        {
          if ((this.DomainContext != null))
          {
            throw new System.Exception(JalneTia.PromoCodeEntity.KeyPropertyChangeError);
          }
          this.RaisePropertyChanging("Id");
          this._Id = value;
          this.RaisePropertyChanged("Id");
        }
      }
    }
    
    private string _Code;

    /// <summary>
    /// Gets or sets the 'Code' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public string Code
    {
      get
      {
        return this._Code;
      }
      set
      {
        // String != compares contents, so equal text in a different string instance raises
        // nothing. Null and the empty string still count as different values.
        if ((this._Code != value))
        {
          this.RaisePropertyChanging("Code");
          this._Code = value;
          this.RaisePropertyChanged("Code");
        }
      }
    }
    
    private string _Description;

    /// <summary>
    /// Gets or sets the 'Description' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public string Description
    {
      get
      {
        return this._Description;
      }
      set
      {
        if ((this._Description != value))
        {
          this.RaisePropertyChanging("Description");
          this._Description = value;
          this.RaisePropertyChanged("Description");
        }
      }
    }
    
    private DateTime _Expires;

    /// <summary>
    /// Gets or sets the 'Expires' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public DateTime Expires
    {
      get
      {
        return this._Expires;
      }
      set
      {
        // DateTime equality compares ticks only and ignores Kind. Assigning the same ticks with
        // another Kind raises no notification and keeps the old Kind.
        if ((this._Expires != value))
        {
          this.RaisePropertyChanging("Expires");
          this._Expires = value;
          this.RaisePropertyChanged("Expires");
        }
      }
    }
    
    private System.Nullable<decimal> _DiscountPercentage;

    /// <summary>
    /// Gets or sets the 'DiscountPercentage' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public System.Nullable<decimal> DiscountPercentage
    {
      get
      {
        return this._DiscountPercentage;
      }
      set
      {
        // The comparison is the lifted nullable one: null against 5 differs, and null against null
        // is equal. Clearing a set value therefore notifies once, and clearing an already-null
        // value does nothing.
        if ((this._DiscountPercentage != value))
        {
          this.RaisePropertyChanging("DiscountPercentage");
          this._DiscountPercentage = value;
          this.RaisePropertyChanged("DiscountPercentage");
        }
      }
    }
    
    private System.Nullable<int> _TrialDays;

    /// <summary>
    /// Gets or sets the 'TrialDays' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public System.Nullable<int> TrialDays
    {
      get
      {
        return this._TrialDays;
      }
      set
      {
        if ((this._TrialDays != value))
        {
          this.RaisePropertyChanging("TrialDays");
          this._TrialDays = value;
          this.RaisePropertyChanged("TrialDays");
        }
      }
    }
    
    private System.Nullable<Guid> _PartnerId;

    /// <summary>
    /// Gets or sets the 'PartnerId' value.
    /// </summary>
    [DataMember()]
    [JsonProperty]
    public System.Nullable<Guid> PartnerId
    {
      get
      {
        return this._PartnerId;
      }
      set
      {
        if ((this._PartnerId != value))
        {
          // Dev Express fix to raise property changing on the navigations setup as parent collection change.
          var oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(PartnerEntity), this._PartnerId);
          // Both lookups pass the nullable key as it stands, including null when there is no
          // partner.
          var newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(PartnerEntity), value);
          this.RaisePropertyChanging("PartnerId");
          this.RaisePropertyChanging("Partner");
          if (oldParent != null)
          {
              oldParent.RaisePropertyChanging("PromoCodes");
          }
          if (newParent != null)
          {
              newParent.RaisePropertyChanging("PromoCodes");
          }
          this._PartnerId = value;
          this.RaisePropertyChanged("PartnerId");
          this.RaisePropertyChanged("Partner");
          if (oldParent != null)
          {
              // Dev Express fix to raise property changing on the navigations setup as parent collection change.
              oldParent.RaisePropertyChanged("PromoCodes");
          }
          if (newParent != null)
          {
              // Dev Express fix to raise property changing on the navigations setup as parent collection change.
              newParent.RaisePropertyChanged("PromoCodes");
          }
        }
      }
    }
    
    public PartnerEntity Partner
    {
      get
      {
        // No partner is detected by a null PartnerId here, not by default(Guid). A PartnerId that
        // holds default(Guid) still goes to the context lookup.
        if (this.DomainContext == null || this.PartnerId == null)
        {
          return null;
        }
          else
          {
            return this.DomainContext.FindEntityByEntityKey<JalneTia.PartnerEntity>(new EntityKey(typeof(JalneTia.PartnerEntity), this.PartnerId));
          }
      }
      set
      {
        if ((this.Partner != value))
        {
          if ((value != null))
          {
            if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
            {
              throw new System.Exception(JalneTia.PromoCodeEntity.NavigationPropertyDomainContextError);
            }
            // Unboxing the parent's boxed Guid key as Nullable<Guid> succeeds and yields a
            // non-null value.
            this.PartnerId = ((System.Nullable<Guid>)(value.Key));
          }
          else {
            // The default of Nullable<Guid> is null, and the getter treats null as no partner.
            this.PartnerId = default(System.Nullable<Guid>);
          }
          this.RaisePropertyChanged("Partner");
        }
      }
    }
    
    /// <summary>
    /// Needs an attached DomainContext, because it is read without a null check. Each read scans
    /// the whole CompanyEntity set and builds a new list, so the result is a snapshot and its cost
    /// grows with the size of the set.
    /// </summary>
    public IEnumerable<CompanyEntity> Companies
    {
      get
      {
        List<JalneTia.CompanyEntity> result = new List<JalneTia.CompanyEntity>();
        foreach (JalneTia.CompanyEntity item in this.DomainContext.GetEntitySet<JalneTia.CompanyEntity>())
        {
          // Key is unboxed to Guid? to compare with the nullable PromoCodeId. This entity's Id is
          // never null, so a company with a null PromoCodeId never matches.
          if ((item.PromoCodeId == ((System.Nullable<Guid>)(this.Key))))
          {
            result.Add(item);
          }
        }
        return result;
      }
    }
    
    /// <summary>
    /// Partners and Partner are separate relations. Partners lists the partners whose PromoCodeId
    /// points at this code, while Partner is the single partner this code points at through
    /// PartnerId.
    /// </summary>
    public IEnumerable<PartnerEntity> Partners
    {
      get
      {
        List<JalneTia.PartnerEntity> result = new List<JalneTia.PartnerEntity>();
        foreach (JalneTia.PartnerEntity item in this.DomainContext.GetEntitySet<JalneTia.PartnerEntity>())
        {
          if ((item.PromoCodeId == ((System.Nullable<Guid>)(this.Key))))
          {
            result.Add(item);
          }
        }
        return result;
      }
    }
    
    /// <summary>
    /// PartnerId is the only foreign key here, so only the partner's PromoCodes collection is
    /// notified. Companies and Partners are computed by scanning and are not notified.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
      this.RaiseParentCollectionChanged(context, this._PartnerId, typeof(PartnerEntity), "PromoCodes");
    }
  }
  
  /// <summary>
  /// The strongly typed 'PromoCodes' ChangeSet class.
  /// </summary>
  public class PromoCodeEntityChangeSet : IEntityChangeSet
  {
    /// <summary>
    /// Same pattern as the product price change set: the IEntityChangeSet properties cast to
    /// PromoCodeEntity, so another entity type throws and null passes through.
    /// </summary>
    public PromoCodeEntity CurrentEntity { get; set; }
    public PromoCodeEntity OriginalEntity { get; set; }
    Entity IEntityChangeSet.CurrentEntity { get { return this.CurrentEntity; } set { this.CurrentEntity = ((JalneTia.PromoCodeEntity)(value)); } }
    Entity IEntityChangeSet.OriginalEntity { get { return this.OriginalEntity; } set { this.OriginalEntity = ((JalneTia.PromoCodeEntity)(value)); } }
  }
}
