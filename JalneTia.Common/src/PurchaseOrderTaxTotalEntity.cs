/*
 * Models one tax total line of a purchase order (description, rate, amount and total) that points
 * at its parent order through PurchaseOrderId, plus a change-set pair holding the current and
 * original copies of such a line. Each stored-field setter returns early when the value is
 * unchanged and otherwise brackets the field write between RaisePropertyChanging and
 * RaisePropertyChanged. The parent is never held as a reference. PurchaseOrder and TotalCaption
 * resolve it on each read through the DomainContext the line is attached to, so until attachment
 * they give only their detached fallback. Moving the key also notifies the old and new parents'
 * PurchaseOrderTaxTotals.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Entity definition for PurchaseOrderTaxTotalEntity.
    /// </summary>
    public class PurchaseOrderTaxTotalEntity : Entity
    {
        /// <summary>
        /// Foreign key of the owning purchase order; the PurchaseOrder getter treats Guid.Empty,
        /// the default, as having no parent.
        /// </summary>
        private System.Guid _PurchaseOrderId;
        /// <summary>
        /// Primary key, exposed as Key; it can take a new value only while the line has no
        /// DomainContext.
        /// </summary>
        private System.Guid _Id;
        private string _Description;
        private decimal _Rate;
        private decimal _Amount;
        private decimal _Total;

        /// <summary>
        /// Gets the current entity key.
        /// </summary>
        public override object Key
        {
            get
            {
                // Key boxes the Guid Id, so code that unboxes Key, as the navigation setters do
                // for parents, must unbox to Guid.
                return this.Id;
            }
        }

        /// <summary>
        /// Gets or sets the PurchaseOrderId value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Guid PurchaseOrderId
        {
            get
            {
                return this._PurchaseOrderId;
            }

            set
            {
                // An equal value exits before any lookup or notification, so re-assigning the same
                // key has no side effects.
                if (this._PurchaseOrderId == value)
                {
                    return;
                }

                // The old parent is resolved while _PurchaseOrderId still holds the previous key;
                // doing it after the assignment would find the new parent twice. On a detached
                // line both lookups are skipped and yield null, so only this line's own
                // notifications are raised.
                Entity oldPurchaseOrder = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(PurchaseOrderEntity), this._PurchaseOrderId) : null;
                Entity newPurchaseOrder = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(PurchaseOrderEntity), value) : null;

                // Changing events for the key, the PurchaseOrder navigation and both parents'
                // collections all fire before the field is written, and the matching changed
                // events fire after it, so listeners see the before and after states in order.
                RaisePropertyChanging("PurchaseOrderId");
                RaisePropertyChanging("PurchaseOrder");
                    if (oldPurchaseOrder != null)
                    {
                        oldPurchaseOrder.RaisePropertyChanging("PurchaseOrderTaxTotals");
                    }
                    if (newPurchaseOrder != null)
                    {
                        newPurchaseOrder.RaisePropertyChanging("PurchaseOrderTaxTotals");
                    }

                this._PurchaseOrderId = value;

                this.RaisePropertyChanged("PurchaseOrderId");
                // PurchaseOrder is computed from the key, so it is announced here even when the
                // change came through the key alone.
                this.RaisePropertyChanged("PurchaseOrder");
                    if (oldPurchaseOrder != null)
                    {
                        oldPurchaseOrder.RaisePropertyChanged("PurchaseOrderTaxTotals");
                    }
                    if (newPurchaseOrder != null)
                    {
                        newPurchaseOrder.RaisePropertyChanged("PurchaseOrderTaxTotals");
                    }
            }
        }

        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }

            set
            {
                if (this._Id == value)
                {
                    return;
                }

                if (this.DomainContext != null)
                {
                    // The context looks entities up by key, so an attached line refuses a
                    // different Id and throws; setting the same Id still passes because the
                    // equality check above returns first.
                    throw new Exception(Entity.KeyPropertyChangeError);
                }

                this.RaisePropertyChanging("Id");
                this._Id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// Gets or sets the Description value.
        /// </summary>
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
                if (this._Description == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Description");
                this._Description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the Rate value.
        /// </summary>
        /// <remarks>Explicitly wire-up the change handler.</remarks>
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
                if (this._Rate == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Rate");
                this._Rate = value;
                this.RaisePropertyChanged("Rate");

                // IsZeroRate is derived from Rate, so its change is announced only after Rate
                // itself has been written and notified.
                this.OnRateChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Amount value.
        /// </summary>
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
                if (this._Amount == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Amount");
                this._Amount = value;
                this.RaisePropertyChanged("Amount");
            }
        }

        /// <summary>
        /// Gets or sets the Total value.
        /// </summary>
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
                if (this._Total == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Total");
                this._Total = value;
                this.RaisePropertyChanged("Total");
            }
        }

        /// <summary>
        /// Gets or sets the PurchaseOrder entity.
        /// </summary>
        public PurchaseOrderEntity PurchaseOrder
        {
            get
            {
                // Returns null without querying when the line is detached or its key is
                // Guid.Empty; otherwise the order is looked up again on every read.
                if (this.DomainContext == null || this.PurchaseOrderId == default(System.Guid))
                {
                    return null;
                }

                return this.DomainContext.FindEntityByEntityKey<PurchaseOrderEntity>(new EntityKey(typeof(PurchaseOrderEntity), this.PurchaseOrderId));
            }
            set
            {
                // Comparing with the currently resolved order makes assigning that same order a
                // no-op; for example, a detached line given null resolves null on both sides and
                // returns here.
                if (this.PurchaseOrder == value)
                {
                    return;
                }

                if (value != null)
                {
                    // A non-null order is accepted only when this line and the order are both
                    // attached to the same DomainContext instance; otherwise the setter throws
                    // before anything changes.
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }

                    // Only the key is stored, through the PurchaseOrderId setter, which raises all
                    // related notifications; the cast requires the order's Key to be a boxed Guid.
                    this.PurchaseOrderId = (Guid)value.Key;
                }
                else
                {
                    // Null unlinks the line by resetting the key to Guid.Empty, which the getter
                    // then maps back to null.
                    this.PurchaseOrderId = default(System.Guid);
                }

                // This raises PurchaseOrder changed once more, after the one already raised inside
                // the PurchaseOrderId setter.
                this.RaisePropertyChanged("PurchaseOrder");
            }
        }

        /// <summary>
        /// Raise the change notifications for the collection navigation properties parent entity.
        /// </summary>
        /// <param name="context">The DomainContext instance that contains the parent instance of this entity.</param>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // The parent is named by its type and the raw key field, together with the collection
            // name that the context should announce as changed.
            RaiseParentCollectionChanged(context, this._PurchaseOrderId, typeof(PurchaseOrderEntity), "PurchaseOrderTaxTotals");
        }

        /// <summary>
        /// Handle Rate property change.
        /// </summary>
        private void OnRateChanged()
        {
            // IsZeroRate has no field of its own, so this is the only place its change is
            // announced; writing _Rate directly would leave bindings to IsZeroRate stale.
            this.RaisePropertyChanged("IsZeroRate");
        }

        /// <summary>
        /// Gets a value indicating whether the Rate is zero.
        /// </summary>
        public bool IsZeroRate
        {
            get
            {
                // Decimal comparison ignores scale, so a Rate of 0.00M also counts as zero.
                return this.Rate == 0M;
            }
        }

        /// <summary>
        /// Caption for the total line: Description wrapped in the exclusive or inclusive tax
        /// caption format chosen by the parent's TaxCalculationMethodId, or the bare Description
        /// when the line is detached, has no parent, or the method matches neither.
        /// </summary>
        public string TotalCaption
        {
            get
            {
                var format = Description;
                if (this.PurchaseOrder != null)
                {
                    if (this.PurchaseOrder.TaxCalculationMethodId == TaxCalculationMethod.TaxIdExclusive)
                    {
                        // Description is the only argument passed to the format; the format text
                        // itself comes from AppStrings.
                        format = string.Format(AppStrings.ExclusiveTaxTotalCaption, this.Description);
                    }
                    else if (this.PurchaseOrder.TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive)
                    {
                        format = string.Format(AppStrings.InclusiveTaxTotalCaption, this.Description);
                    }
                }
                return format;
            }
        }

        /// <summary>
        /// Update total caption.
        /// </summary>
        public void UpdateTotalCaption()
        {
            // TotalCaption has no setter or field, and nothing here raises its change when
            // Description or the parent's tax method changes, so this must be called to refresh
            // anything bound to it.
            this.RaisePropertyChanged("TotalCaption");
        }
    }

    /// <summary>
    /// Entity change set definition for PurchaseOrderTaxTotalEntity.
    /// </summary>
    public class PurchaseOrderTaxTotalEntityChangeSet : IEntityChangeSet
    {
        /// <summary>
        /// Gets or sets the current version of the entity.
        /// </summary>
        public PurchaseOrderTaxTotalEntity CurrentEntity { get; set; }

        /// <summary>
        /// Gets or sets the original version of the entity.
        /// </summary>
        public PurchaseOrderTaxTotalEntity OriginalEntity { get; set; }

        /// <summary>
        /// Gets or sets the current entity.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }

            set
            {
                // The interface setters cast, so only a PurchaseOrderTaxTotalEntity or null is
                // accepted; any other Entity type throws InvalidCastException.
                this.CurrentEntity = (PurchaseOrderTaxTotalEntity)value;
            }
        }

        /// <summary>
        /// Gets or sets the original entity.
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }

            set
            {
                this.OriginalEntity = (PurchaseOrderTaxTotalEntity)value;
            }
        }
    }
}
