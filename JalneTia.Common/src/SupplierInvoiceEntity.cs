/*
 * Holds the stored fields of a supplier invoice and exposes them as properties whose setters fire
 * change notifications. Each setter does nothing when the value is unchanged. Otherwise it raises
 * PropertyChanging, assigns the field, raises PropertyChanged and, for some fields, calls an
 * On…Changed hook from the custom-code half of the class. The SupplierId and JobId setters also
 * notify the old and new parent entities, found through DomainContext, that their SupplierInvoices
 * collections changed. Navigation properties and child collections have no fields of their own;
 * each read resolves them from the attached DomainContext by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace JalneTia
{
    [Metadata(typeof(SupplierInvoiceEntity.SupplierInvoiceEntityMetadata))]
    [CustomValidator(typeof(SupplierInvoiceEntityValidator), "Validate")]
    public partial class SupplierInvoiceEntity: Entity, IInvoice
    {
        /// <summary>
        /// Guid.Empty means no supplier; the Supplier getter returns null in that case.
        /// </summary>
        private global::System.Guid _SupplierId;
        private global::System.Guid _Id;
        private string _InvoiceNumber;
        private global::System.DateTime _CreatedOn;
        private string _CreatedBy;
        private global::System.Decimal _Discount;
        private global::System.Decimal _SubTotal;
        private global::System.Decimal _Tax;
        private global::System.Decimal _Total;
        private global::System.DateTime _InvoiceDate;
        private global::System.DateTime _DueDate;
        private global::System.Boolean _IsTaxExempt;
        private global::System.Int32 _TaxCalculationMethodId;
        private global::System.Boolean _IsSentToAccountingSoftware;
        private global::System.Int32 _Status;
        /// <summary>
        /// Null means the invoice is not linked to a job.
        /// </summary>
        private global::System.Guid? _JobId;
        private global::System.Decimal? _cisDeductionRate;
        private global::System.Decimal? _cisDeductionAmount;
        private global::System.Boolean _drcEnabled;
        private global::System.Boolean _hasOriginalDocument;
        /// <summary>
        /// A new invoice starts as NotCopied until SetCopiedToCost computes the state from the
        /// lines.
        /// </summary>
        private SupplierInvoiceCopiedToCostsState _copiedToCost = SupplierInvoiceCopiedToCostsState.NotCopied;

        /// <summary>
        /// Boxes the Guid Id. Child collection queries and the Supplier/Job setters cast it back to
        /// Guid or Guid?.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }

        #region Primitive Properties

        [JsonProperty]
        [DataMember]
        public global::System.Guid SupplierId
        {
            get
            {
                return this._SupplierId;
            }
            set
            {
                if (this._SupplierId != value)
                {
                    // Both parents are looked up before the field is assigned, because afterwards
                    // the old id is gone. Both lookups are null when the entity is detached, and
                    // then no parent notifications are sent.
                    global::JalneTia.Entity __previousParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(global::JalneTia.SupplierEntity), this._SupplierId);
                    global::JalneTia.Entity __newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(global::JalneTia.SupplierEntity), value);
                    // Supplier is announced alongside SupplierId because its getter is derived
                    // entirely from this id.
                    this.RaisePropertyChanging("SupplierId");
                    this.RaisePropertyChanging("Supplier");
                    if (__previousParent != null)
                    {
                        __previousParent.RaisePropertyChanging("SupplierInvoices");
                    }
                    if (__newParent != null)
                    {
                        __newParent.RaisePropertyChanging("SupplierInvoices");
                    }
                    // The field changes only after every Changing event, so Changing handlers
                    // still read the old supplier and Changed handlers read the new one.
                    this._SupplierId = value;
                    this.RaisePropertyChanged("SupplierId");
                    this.RaisePropertyChanged("Supplier");
                    if (__previousParent != null)
                    {
                        __previousParent.RaisePropertyChanged("SupplierInvoices");
                    }
                    if (__newParent != null)
                    {
                        __newParent.RaisePropertyChanged("SupplierInvoices");
                    }
                    // The hook runs after all notifications, so Supplier already resolves to the
                    // new id when OnSupplierChanged reads it.
                    this.OnSupplierChanged();
                }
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
                if (this._Id != value)
                {
                    // The key is frozen once the entity is attached to a context. A detached
                    // entity, for example one still being built, may set Id freely.
                    if ((this.DomainContext != null))
                    {
                        throw new Exception(global::JalneTia.Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public string InvoiceNumber
        {
            get
            {
                return this._InvoiceNumber;
            }
            set
            {
                // String != compares by value, so assigning an equal string held in a different
                // instance raises no events.
                if (this._InvoiceNumber != value)
                {
                    this.RaisePropertyChanging("InvoiceNumber");
                    this._InvoiceNumber = value;
                    this.RaisePropertyChanged("InvoiceNumber");
                    // The hook refreshes the caption properties that fall back to the supplier
                    // name when InvoiceNumber is empty.
                    this.OnInvoiceNumberChanged();
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.DateTime CreatedOn
        {
            get
            {
                return this._CreatedOn;
            }
            set
            {
                if (this._CreatedOn != value)
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._CreatedOn = value;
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
                return this._CreatedBy;
            }
            set
            {
                if (this._CreatedBy != value)
                {
                    this.RaisePropertyChanging("CreatedBy");
                    this._CreatedBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public global::System.Decimal Discount
        {
            get
            {
                return this._Discount;
            }
            set
            {
                if (this._Discount != value)
                {
                    this.RaisePropertyChanging("Discount");
                    this._Discount = value;
                    this.RaisePropertyChanged("Discount");
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Decimal SubTotal
        {
            get
            {
                return this._SubTotal;
            }
            set
            {
                if (this._SubTotal != value)
                {
                    this.RaisePropertyChanging("SubTotal");
                    this._SubTotal = value;
                    this.RaisePropertyChanged("SubTotal");
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Decimal Tax
        {
            get
            {
                return this._Tax;
            }
            set
            {
                if (this._Tax != value)
                {
                    this.RaisePropertyChanging("Tax");
                    this._Tax = value;
                    this.RaisePropertyChanged("Tax");
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Decimal Total
        {
            get
            {
                return this._Total;
            }
            set
            {
                if (this._Total != value)
                {
                    this.RaisePropertyChanging("Total");
                    this._Total = value;
                    this.RaisePropertyChanged("Total");
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.DateTime InvoiceDate
        {
            get
            {
                return this._InvoiceDate;
            }
            set
            {
                if (this._InvoiceDate != value)
                {
                    this.RaisePropertyChanging("InvoiceDate");
                    this._InvoiceDate = value;
                    this.RaisePropertyChanged("InvoiceDate");
                    // For an invoice that is still Added, the hook recomputes DueDate from this
                    // new date, which in turn raises DueDate's own events.
                    this.OnInvoiceDateChanged();
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.DateTime DueDate
        {
            get
            {
                return this._DueDate;
            }
            set
            {
                if (this._DueDate != value)
                {
                    this.RaisePropertyChanging("DueDate");
                    this._DueDate = value;
                    this.RaisePropertyChanged("DueDate");
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Boolean IsTaxExempt
        {
            get
            {
                return this._IsTaxExempt;
            }
            set
            {
                if (this._IsTaxExempt != value)
                {
                    this.RaisePropertyChanging("IsTaxExempt");
                    this._IsTaxExempt = value;
                    this.RaisePropertyChanged("IsTaxExempt");
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Int32 TaxCalculationMethodId
        {
            get
            {
                return this._TaxCalculationMethodId;
            }
            set
            {
                if (this._TaxCalculationMethodId != value)
                {
                    this.RaisePropertyChanging("TaxCalculationMethodId");
                    this._TaxCalculationMethodId = value;
                    this.RaisePropertyChanged("TaxCalculationMethodId");
                    // The hook reloads the TaxCalculationMethod object for this id and re-taxes
                    // every line. The TaxCalculationMethod setter writes this property back, but
                    // an equal id stops the cycle at the check above.
                    this.OnTaxCalculationMethodIdChanged();
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Boolean IsSentToAccountingSoftware
        {
            get
            {
                return this._IsSentToAccountingSoftware;
            }
            set
            {
                if (this._IsSentToAccountingSoftware != value)
                {
                    this.RaisePropertyChanging("IsSentToAccountingSoftware");
                    this._IsSentToAccountingSoftware = value;
                    this.RaisePropertyChanged("IsSentToAccountingSoftware");
                    // The hook refreshes StatusCaption, CanUpdate and CanUpdateNotes, which all
                    // depend on this flag.
                    this.OnIsSentToAccountingSoftwareChanged();
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Int32 Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if (this._Status != value)
                {
                    this.RaisePropertyChanging("Status");
                    this._Status = value;
                    this.RaisePropertyChanged("Status");
                    // Besides refreshing status-derived properties, the hook rebuilds TotalItems
                    // when the invoice is attached.
                    this.OnStatusChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public global::System.Guid? JobId
        {
            get
            {
                return this._JobId;
            }
            set
            {
                // Guid? inequality is true when exactly one side is null or both values differ.
                // Assigning null twice therefore does nothing.
                if ((this._JobId != value))
                {
                    // FindEntityByKey receives a nullable id here; when the old JobId was null
                    // there is no previous parent to notify.
                    global::JalneTia.Entity __previousParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(global::JalneTia.JobEntity), this._JobId);
                    global::JalneTia.Entity __newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(global::JalneTia.JobEntity), value);
                    this.RaisePropertyChanging("JobId");
                    this.RaisePropertyChanging("Job");
                    if ((__previousParent != null))
                    {
                        __previousParent.RaisePropertyChanging("SupplierInvoices");
                    }
                    if ((__newParent != null))
                    {
                        __newParent.RaisePropertyChanging("SupplierInvoices");
                    }
                    this._JobId = value;
                    this.RaisePropertyChanged("JobId");
                    this.RaisePropertyChanged("Job");
                    if ((__previousParent != null))
                    {
                        __previousParent.RaisePropertyChanged("SupplierInvoices");
                    }
                    if ((__newParent != null))
                    {
                        __newParent.RaisePropertyChanged("SupplierInvoices");
                    }
                }
            }
        }
        
        [JsonProperty]
        [DataMember]
        public global::System.Decimal? CISDeductionRate
        {
            get
            {
                return this._cisDeductionRate;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus any value as
                // different, so clearing the rate raises events once.
                if (Nullable.Equals(this._cisDeductionRate, value) == false)
                {
                    this.RaisePropertyChanging("CISDeductionRate");
                    this._cisDeductionRate = value;
                    this.RaisePropertyChanged("CISDeductionRate");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public global::System.Decimal? CISTotalDeductionAmount
        {
            get
            {
                return this._cisDeductionAmount;
            }
            set
            {
                if (Nullable.Equals(this._cisDeductionAmount, value) == false)
                {
                    this.RaisePropertyChanging("CISTotalDeductionAmount");
                    this._cisDeductionAmount = value;
                    this.RaisePropertyChanged("CISTotalDeductionAmount");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public global::System.Boolean DRCEnabled
        {
            get
            {
                return this._drcEnabled;
            }
            set
            {
                if (this._drcEnabled != value)
                {
                    this.RaisePropertyChanging("DRCEnabled");
                    this._drcEnabled = value;
                    this.RaisePropertyChanged("DRCEnabled");
                    // The hook re-announces SelectedTaxCalculationMethod, whose available choices
                    // depend on whether reverse charge is enabled.
                    this.OnDRCEnabledChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public SupplierInvoiceCopiedToCostsState CopiedToCost
        {
            get => this._copiedToCost;
            set
            {
                // Written as an early return, but it has the same effect as the guarded blocks in
                // the other setters.
                if (this._copiedToCost == value)
                    return;

                this.RaisePropertyChanging("CopiedToCost");
                this._copiedToCost = value;
                this.RaisePropertyChanged("CopiedToCost");
            }
        }

        [JsonProperty]
        [DataMember]
        public Boolean HasOriginalDocument
        {
            get
            {
                return this._hasOriginalDocument;
            }
            set
            {
                if (this._hasOriginalDocument != value)
                {
                    this.RaisePropertyChanging("HasOriginalDocument");
                    this._hasOriginalDocument = value;
                    this.RaisePropertyChanged("HasOriginalDocument");
                    // The hook refreshes ShowScannedFromDocumentWarning, which combines this flag
                    // with Draft status.
                    this.OnHasOriginalDocumentChanged();
                }
            }
        }

        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// Not stored: each read looks up the job by JobId in the context, so the result follows
        /// JobId immediately.
        /// </summary>
        public JobEntity Job
        {
            get
            {
                if ((this.DomainContext == null || JobId.HasValue == false))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<global::JalneTia.JobEntity>(new EntityKey(typeof(global::JalneTia.JobEntity), JobId));
            }
            set
            {
                // Compares with the currently resolved job, so assigning the same job again raises
                // nothing.
                if ((this.Job != value))
                {
                    if ((value != null))
                    {
                        // The assigned job and this invoice must both be attached to the same
                        // context; otherwise the setter throws. Only the id is copied, and the
                        // JobId setter raises the notifications.
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new Exception(global::JalneTia.Entity.NavigationPropertyDomainContextError);
                        }
                        // Key is a boxed Guid, and unboxing it to Guid? succeeds.
                        this.JobId = ((global::System.Guid?)(value.Key));
                    }
                    else
                    {
                        this.JobId = default(global::System.Guid?);
                    }
                    this.RaisePropertyChanged("Job");
                }
            }
        }
        
        public SupplierEntity Supplier
        {
            get
            {
                // A detached invoice, or SupplierId equal to Guid.Empty, yields null without
                // querying.
                if ((this.DomainContext == null || this.SupplierId == default(System.Guid)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<global::JalneTia.SupplierEntity>(new EntityKey(typeof(global::JalneTia.SupplierEntity), this.SupplierId));
            }
            set
            {
                if ((this.Supplier != value))
                {
                    if ((value != null))
                    {
                        // Same rule as Job: both entities must share one non-null DomainContext
                        // before the foreign key is copied.
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new Exception(global::JalneTia.Entity.NavigationPropertyDomainContextError);
                        }
                        this.SupplierId = ((global::System.Guid)(value.Key));
                    }
                    else
                    {
                        // Clearing the supplier stores Guid.Empty, the value the getter treats as
                        // no supplier.
                        this.SupplierId = default(global::System.Guid);
                    }
                    this.RaisePropertyChanged("Supplier");
                }
            }
        }
        
        /// <summary>
        /// Requires an attached entity: unlike Job and Supplier, this getter dereferences
        /// DomainContext without a null check. Each read rescans the whole entity set for lines
        /// whose SupplierInvoiceId equals this key.
        /// </summary>
        public IEnumerable<SupplierInvoiceLineEntity> SupplierInvoiceLines
        {
            get
            {
                var query =
                    from SupplierInvoiceLineEntity currentSupplierInvoiceLine
                    in this.DomainContext.GetEntitySet<SupplierInvoiceLineEntity>()
                    where (currentSupplierInvoiceLine.SupplierInvoiceId == ((global::System.Guid)(this.Key)))
                    select currentSupplierInvoiceLine;

                // Copying into a list fixes which lines belong to the result at read time. Lines
                // added to the context later appear only on the next read.
                var supplierInvoiceLines = new List<SupplierInvoiceLineEntity>(query);
                IEnumerable<SupplierInvoiceLineEntity> queryResult = supplierInvoiceLines;
                // The hook replaces queryResult with an OrderBy over the snapshot, so callers see
                // lines ordered by SortOrder.
                this.OnSortSupplierInvoiceLines(supplierInvoiceLines, ref queryResult);
                return queryResult;
            }
        }

        public IEnumerable<SupplierInvoiceNoteEntity> SupplierInvoiceNotes
        {
            get
            {
                var query =
                    from SupplierInvoiceNoteEntity currentSupplierInvoiceNote
                    in this.DomainContext.GetEntitySet<SupplierInvoiceNoteEntity>()
                    where (currentSupplierInvoiceNote.SupplierInvoiceId == ((global::System.Guid)(this.Key)))
                    select currentSupplierInvoiceNote;

                var supplierInvoiceNotes = new List<SupplierInvoiceNoteEntity>(query);
                IEnumerable<SupplierInvoiceNoteEntity> queryResult = supplierInvoiceNotes;
                // Notes come back ordered by CreatedOn through the sort hook.
                this.OnSortSupplierInvoiceNotes(supplierInvoiceNotes, ref queryResult);
                return queryResult;
            }
        }

        public IEnumerable<SupplierInvoiceNoteAttachmentEntity> SupplierInvoiceNoteAttachments
        {
            get
            {
                var query =
                    from SupplierInvoiceNoteAttachmentEntity currentSupplierInvoiceNoteAttachment
                    in this.DomainContext.GetEntitySet<SupplierInvoiceNoteAttachmentEntity>()
                    where (currentSupplierInvoiceNoteAttachment.SupplierInvoiceId == ((global::System.Guid)(this.Key)))
                    select currentSupplierInvoiceNoteAttachment;

                // Attachments have no sort hook, so they are returned in entity-set order.
                return new List<SupplierInvoiceNoteAttachmentEntity>(query);
            }
        }

        public IEnumerable<SupplierInvoiceTaxTotalEntity> SupplierInvoiceTaxTotals
        {
            get
            {
                var query =
                    from SupplierInvoiceTaxTotalEntity currentSupplierInvoiceTaxTotal
                    in this.DomainContext.GetEntitySet<SupplierInvoiceTaxTotalEntity>()
                    where (currentSupplierInvoiceTaxTotal.SupplierInvoiceId == ((global::System.Guid)(this.Key)))
                    select currentSupplierInvoiceTaxTotal;

                var supplierInvoiceTaxTotals = new List<SupplierInvoiceTaxTotalEntity>(query);
                IEnumerable<SupplierInvoiceTaxTotalEntity> queryResult = supplierInvoiceTaxTotals;
                // Tax totals are ordered by Description. TotalItems and CalcTotals read them
                // through this property.
                this.OnSortSupplierInvoiceTaxTotals(supplierInvoiceTaxTotals, ref queryResult);
                return queryResult;
            }
        }

        #endregion
        /// <summary>
        /// Reads the raw fields rather than the navigation properties. A null _JobId is passed
        /// through as is.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._SupplierId, typeof(SupplierEntity), nameof(SupplierEntity.SupplierInvoices));
            this.RaiseParentCollectionChanged(context, this._JobId, typeof(JobEntity), nameof(JobEntity.SupplierInvoices));
        }

        /// <summary>
        /// Carries attributes only: the Metadata attribute on the entity points here, and the
        /// auto-properties hold no data.
        /// </summary>
        public class SupplierInvoiceEntityMetadata
        {
            public SupplierInvoiceEntityMetadata()
            {
            }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.Supplier))]
            public SupplierEntity Supplier { get; set; }

            /// <summary>
            /// Caps the invoice number at 20 characters.
            /// </summary>
            [Length(20)]
            [Description(typeof(AppStrings), nameof(AppStrings.SupplierInvoiceNumber))]
            public DateTime InvoiceNumber { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.SupplierInvoiceDate))]
            public DateTime InvoiceDate { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.SupplierInvoiceDueDate))]
            public DateTime DueDate { get; set; }

            /// <summary>
            /// Marks the TaxCalculationMethod object property from the custom-code half as
            /// required, so validation fails while it is null.
            /// </summary>
            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.TaxCalculationMethodId))]
            public TaxCalculationMethod TaxCalculationMethod { get; set; }

        }
    }
}
