/*
 * Holds one tax total line of an invoice (description, rate, amount, total) as a change-tracked
 * entity that can be serialized with Json.NET and data contracts. Each setter changes its field
 * only when the value differs, and raises changing and changed notifications around the
 * assignment. The link to the parent invoice is stored only as InvoiceId. Invoice resolves that id
 * through the attached DomainContext, and changing the link also notifies the old and new
 * invoice's InvoiceTaxTotals collection. InvoiceTaxTotalEntityChangeSet pairs a current and an
 * original copy of the entity.
 */
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.Serialization;
namespace JalneTia {
    public class InvoiceTaxTotalEntity : Entity {

      private global::System.Guid _Id;
      private string _Description;
      private decimal _Rate;
      private decimal _Amount;
      private decimal _Total;
      private global::System.Guid _InvoiceId;
      
        /// <summary>
        /// Entity lookups by key use Id, so the key stays a Guid.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }
      
      [JsonProperty]
      [DataMember]
      public global::System.Guid Id
      {
          get
          {
              return this._Id;
          }
          set
          {
              if ((this._Id != value))
              {
                  // Once the entity is attached to a context, its key is frozen, because the
                  // context finds entities by this value; a detached entity may change it freely.
                  if ((this.DomainContext != null))
                  {
                      throw new global::System.Exception(Entity.KeyPropertyChangeError);
                  }
                  this.RaisePropertyChanging("Id");
                  this._Id = value;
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
      
      [JsonProperty]
      [DataMember]
      public decimal Rate
      {
          get
          {
              return this._Rate;
          }
          set
          {
              if ((this._Rate != value))
              {
                  this.RaisePropertyChanging("Rate");
                  this._Rate = value;
                  this.RaisePropertyChanged("Rate");
                  // Runs after the Rate notification, so listeners of IsZeroRate see the new rate
                  // when they read it.
                  this.OnRateChanged();
              }
          }
      }
      
      [JsonProperty]
      [DataMember]
      public decimal Amount
      {
          get
          {
              return this._Amount;
          }
          set
          {
              if ((this._Amount != value))
              {
                  this.RaisePropertyChanging("Amount");
                  this._Amount = value;
                  this.RaisePropertyChanged("Amount");
              }
          }
      }
      
      [JsonProperty]
      [DataMember]
      public decimal Total
      {
          get
          {
              return this._Total;
          }
          set
          {
              if ((this._Total != value))
              {
                  this.RaisePropertyChanging("Total");
                  this._Total = value;
                  this.RaisePropertyChanged("Total");
              }
          }
      }
      
      [JsonProperty]
      [DataMember]
      public global::System.Guid InvoiceId
      {
          get
          {
              return this._InvoiceId;
          }
          set
          {
              if ((this._InvoiceId != value))
              {
                  // Both invoices are looked up before the field is assigned, because the old key
                  // is lost once _InvoiceId takes the new value. When the entity is detached, both
                  // are null and only this entity's own notifications are raised.
                  Entity previousInvoice = ((this.DomainContext != null)  ? this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), this._InvoiceId) : null);
                  Entity newInvoice = ((this.DomainContext != null)  ? this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), value) : null);
                  this.RaisePropertyChanging("InvoiceId");
                  // Invoice is computed from InvoiceId, so its listeners are warned as well.
                  this.RaisePropertyChanging("Invoice");
                  if ((previousInvoice != null))
                  {
                      // The invoice losing this line and the invoice gaining it each announce a
                      // change to their InvoiceTaxTotals collection, wrapped around the assignment
                      // below.
                      previousInvoice.RaisePropertyChanging("InvoiceTaxTotals");
                  }
                  if ((newInvoice != null))
                  {
                      newInvoice.RaisePropertyChanging("InvoiceTaxTotals");
                  }
                  this._InvoiceId = value;
                  this.RaisePropertyChanged("InvoiceId");
                  this.RaisePropertyChanged("Invoice");
                  if ((previousInvoice != null))
                  {
                      previousInvoice.RaisePropertyChanged("InvoiceTaxTotals");
                  }
                  if ((newInvoice != null))
                  {
                      newInvoice.RaisePropertyChanged("InvoiceTaxTotals");
                  }
              }
          }
      }
      
      public InvoiceEntity Invoice
      {
          get
          {
              // An empty Guid means no invoice, so there is no lookup for it.
              if (((this.DomainContext == null) 
                          || (this.InvoiceId == default(global::System.Guid))))
              {
                  return null;
              }
              else
              {
                  return this.DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), this.InvoiceId));
              }
          }
          set
          {
              // Compares against the invoice resolved now, so setting the invoice that is already
              // linked does nothing.
              if ((object.ReferenceEquals(this.Invoice, value) != true))
              {
                  if ((value != null))
                  {
                      // Both entities must belong to the same context; otherwise the stored id
                      // could not be resolved back to this invoice.
                      if (((value.DomainContext == null) 
                                  || (this.DomainContext == null) 
                                  || (object.ReferenceEquals(value.DomainContext, this.DomainContext) != true)))
                      {
                          throw new global::System.Exception(Entity.NavigationPropertyDomainContextError);
                      }
                      // The invoice's Key is cast to Guid; a key of another type throws
                      // InvalidCastException.
                      this.InvoiceId = ((global::System.Guid)(value.Key));
                  }
                  else
                  {
                      // Null clears the link to an empty Guid, which makes the getter return null.
                      this.InvoiceId = default(global::System.Guid);
                  }
                  this.RaisePropertyChanged("Invoice");
              }
          }
      }
      
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
			// Uses the stored id rather than Invoice, so the notification does not need a resolved
			// invoice.
			RaiseParentCollectionChanged(context, this._InvoiceId, typeof(InvoiceEntity), "InvoiceTaxTotals");
		}
        
        private void OnRateChanged() {
            // we need to push a change notification for IsZeroRate when a change to Rate field occurs
            this.RaisePropertyChanged(nameof(IsZeroRate));
        }//method

        /// <summary>
        /// Computed from Rate, so it has no field of its own; for example, 0.00m equals
        /// decimal.Zero and gives true.
        /// </summary>
        public bool IsZeroRate => this.Rate == decimal.Zero;

        public string TotalCaption
        {
            get
            {
                // The plain description is kept when there is no resolvable invoice or when the
                // invoice's method is neither exclusive nor inclusive.
                var retval = this.Description;

                if (this.Invoice != null) {
                    // Each read of Invoice does a fresh lookup in the context.
                    if (this.Invoice.TaxCalculationMethodId == TaxCalculationMethod.TaxIdExclusive) {
                        retval = string.Format(AppStrings.ExclusiveTaxTotalCaption, this.Description);
                    }
                    else if (this.Invoice.TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive) {
                        retval = string.Format(AppStrings.InclusiveTaxTotalCaption, this.Description);
                    }
                }
                return retval;
            }
        }//prop

        /// <summary>
        /// Plain auto-property: it raises no change notification and carries neither serialization
        /// attribute.
        /// </summary>
        public bool IsDomesticReverseChargeTaxTotal { get; set; }
        
        /// <summary>
        /// TotalCaption depends on the invoice's tax calculation method, which this entity does not
        /// observe. Callers must call this after that method changes so that bound views refresh.
        /// </summary>
        public void UpdateTotalCaption()
        {
            this.RaisePropertyChanged(nameof(TotalCaption));
        }//method

    }//class
}
namespace JalneTia
{
    /// <summary>
    /// The explicit interface members cast to InvoiceTaxTotalEntity, so assigning any other Entity
    /// type through IEntityChangeSet throws InvalidCastException; null passes through.
    /// </summary>
    public class InvoiceTaxTotalEntityChangeSet : global::JalneTia.IEntityChangeSet
    {
        public InvoiceTaxTotalEntity CurrentEntity { get; set; }
        
        public InvoiceTaxTotalEntity OriginalEntity { get; set; }
        
        Entity IEntityChangeSet.CurrentEntity {
            get {
                return this.CurrentEntity;
            }
            set {
                this.CurrentEntity = ((InvoiceTaxTotalEntity)(value));
            }
        }
        
        Entity IEntityChangeSet.OriginalEntity {
            get {
                return this.OriginalEntity;
            }
            set {
                this.OriginalEntity = ((InvoiceTaxTotalEntity)(value));
            }
        }
    }
}
