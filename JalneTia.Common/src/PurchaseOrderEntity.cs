/*
 * Holds a purchase order's own fields and raises change notifications around every real change. It
 * finds its supplier, document format, job and child rows by key in its DomainContext. Changing
 * the supplier copies the supplier's document format and tax method onto the order. Changing the
 * tax method resets every line's tax and then runs CalcTotals. CalcTotals rebuilds the grouped tax
 * totals, then sums SubTotal, Discount, Tax and Total, then refreshes the display rows in
 * TotalItems. A nesting counter shared by SuspendCalcTotals and ResumeCalcTotals stops any
 * recalculation until each suspend has been matched by a resume, so a batch of line edits triggers
 * one recalculation at the end.
 */
using System.Runtime.Serialization;
using System.Text;
using AutoMapper;
using Newtonsoft.Json;

namespace JalneTia;

/// <summary>
/// Validation and display rules are declared on the nested metadata class rather than on the
/// entity's own properties, and a custom validator runs through its Validate method.
/// </summary>
[Metadata(typeof(PurchaseOrderEntityMetadata)), CustomValidator(typeof(PurchaseOrderEntityValidator), "Validate")]
public class PurchaseOrderEntity : Entity, IInvoice
{
    #region Metadata
    /// <summary>
    /// Holds attributes only: each property mirrors an entity member by name and carries its
    /// required flag, length limit or display text key.
    /// </summary>
    public class PurchaseOrderEntityMetadata
    {
        /// <summary>
        /// The supplier link must be set for the order to pass validation.
        /// </summary>
        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.Supplier))]
        public SupplierEntity Supplier { get; set; }
        
        /// <summary>
        /// Caps the customer reference at 100 characters when validated.
        /// </summary>
        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.CustomerReference))]
        public string CustomerRef { get; set; }
      
        /// <summary>
        /// Required by validation; a DateTime cannot be null, so this check can only act through
        /// the validator.
        /// </summary>
        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.PurchaseOrderDate))]
        public DateTime PurchaseOrderDate { get; set; }
        
        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.DeliveryDate))]
        public DateTime DeliveryDate { get; set; }
        
        /// <summary>
        /// Validation needs a document format to be chosen.
        /// </summary>
        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.DocumentFormat))]
        public DocumentFormatEntity DocumentFormat { get; set; }
        
        /// <summary>
        /// A tax calculation method must be chosen; the entity stores it as TaxCalculationMethodId
        /// and rebuilds the object on load.
        /// </summary>
        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.TaxCalculationMethodId))]
        public TaxCalculationMethod TaxCalculationMethod { get; set; }
    }
    #endregion

    /// <summary>
    /// Backing fields for the serialized properties; each setter below writes its field only after
    /// raising PropertyChanging.
    /// </summary>
    private Guid _Id;
    private string _PurchaseOrderNumber;
    private int _PurchaseOrderSequence;
    private string _CustomerRef;
    private string _Description;
    private string _FormattedDescription;
    private string _DeliveryAddress;
    private string _DeliveryInstructions;
    private DateTime _CreatedOn;
    private string _CreatedBy;
    private decimal _Discount;
    private decimal _SubTotal;
    private decimal _Tax;
    private decimal _Total;
    private DateTime _PurchaseOrderDate;
    private DateTime _DeliveryDate;
    private bool _IsTaxExempt;
    /// <summary>
    /// Stored tax method key; the TaxCalculationMethod object further down is looked up from this
    /// value.
    /// </summary>
    private int _TaxCalculationMethodId;
    private bool _IsSentToSupplier;
    /// <summary>
    /// Compared against the PurchaseOrderStatus values to decide the caption and whether the order
    /// can still be edited.
    /// </summary>
    private int _Status;
    private Guid _DocumentFormatId;
    private Guid _SupplierId;
    /// <summary>
    /// Nullable because an order need not belong to a job, unlike the supplier and document format
    /// keys, which use Guid.Empty for "none".
    /// </summary>
    private Guid? _JobId;

    /// <summary>
    /// Primary key; the same value is returned through Key and used to match child rows.
    /// </summary>
    [JsonProperty, DataMember]
    public Guid Id
    {
        get { return _Id; }
        set
        {
            // Like every setter here, it does nothing when the value is unchanged, so no events
            // fire for a no-op assignment.
            if (_Id != value)
            {
                // The key is frozen once the entity belongs to a DomainContext; changing it then
                // throws instead of silently breaking lookups by key.
                if (this.DomainContext != null)
                    throw new Exception(KeyPropertyChangeError);
                this.RaisePropertyChanging("Id");
                _Id = value;
                this.RaisePropertyChanged("Id");
            }
        }
    }
    /// <summary>
    /// Exposes Id boxed as object; the child collection getters cast it back to Guid when
    /// filtering.
    /// </summary>
    public override object Key
    {
        get { return this.Id; }
    }

    [JsonProperty, DataMember]
    public string PurchaseOrderNumber
    {
        get { return _PurchaseOrderNumber; }
        set
        {
            if (_PurchaseOrderNumber != value)
            {
                this.RaisePropertyChanging("PurchaseOrderNumber");
                _PurchaseOrderNumber = value;
                this.RaisePropertyChanged("PurchaseOrderNumber");
            }
        }
    }

    [JsonProperty, DataMember]
    public int PurchaseOrderSequence
    {
        get { return _PurchaseOrderSequence; }
        set
        {
            if (_PurchaseOrderSequence != value)
            {
                this.RaisePropertyChanging("PurchaseOrderSequence");
                _PurchaseOrderSequence = value;
                this.RaisePropertyChanged("PurchaseOrderSequence");
            }
        }
    }

    [JsonProperty, DataMember]
    public string CustomerRef
    {
        get { return _CustomerRef; }
        set
        {
            if (_CustomerRef != value)
            {
                this.RaisePropertyChanging("CustomerRef");
                _CustomerRef = value;
                this.RaisePropertyChanged("CustomerRef");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public string Description
    {
        get { return _Description; }
        set
        {
            if (_Description != value)
            {
                this.RaisePropertyChanging("Description");
                _Description = value;
                this.RaisePropertyChanged("Description");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public string FormattedDescription
    {
        get { return _FormattedDescription; }
        set
        {
            if (_FormattedDescription != value)
            {
                this.RaisePropertyChanging("FormattedDescription");
                _FormattedDescription = value;
                this.RaisePropertyChanged("FormattedDescription");
                // Runs after the change events so the plain-text Description is derived from the
                // value just stored.
                this.OnFormattedDescriptionChanged();
            }
        }
    }
    
    [JsonProperty, DataMember]
    public string DeliveryAddress
    {
        get { return _DeliveryAddress; }
        set
        {
            if (_DeliveryAddress != value)
            {
                this.RaisePropertyChanging("DeliveryAddress");
                _DeliveryAddress = value;
                this.RaisePropertyChanged("DeliveryAddress");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public string DeliveryInstructions
    {
        get { return _DeliveryInstructions; }
        set
        {
            if (_DeliveryInstructions != value)
            {
                this.RaisePropertyChanging("DeliveryInstructions");
                _DeliveryInstructions = value;
                this.RaisePropertyChanged("DeliveryInstructions");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public DateTime CreatedOn
    {
        get { return _CreatedOn; }
        set
        {
            if (_CreatedOn != value)
            {
                this.RaisePropertyChanging("CreatedOn");
                _CreatedOn = value;
                this.RaisePropertyChanged("CreatedOn");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public string CreatedBy
    {
        get { return _CreatedBy; }
        set
        {
            if (_CreatedBy != value)
            {
                this.RaisePropertyChanging("CreatedBy");
                _CreatedBy = value;
                this.RaisePropertyChanged("CreatedBy");
            }
        }
    }

    [JsonProperty, DataMember]
    public decimal Discount
    {
        get { return _Discount; }
        set
        {
            if (_Discount != value)
            {
                this.RaisePropertyChanging("Discount");
                _Discount = value;
                this.RaisePropertyChanged("Discount");
            }
        }
    }

    [JsonProperty, DataMember]
    public decimal SubTotal
    {
        get { return _SubTotal; }
        set
        {
            if (_SubTotal != value)
            {
                this.RaisePropertyChanging("SubTotal");
                _SubTotal = value;
                this.RaisePropertyChanged("SubTotal");
            }
        }
    }

    [JsonProperty, DataMember]
    public decimal Tax
    {
        get { return _Tax; }
        set
        {
            if (_Tax != value)
            {
                this.RaisePropertyChanging("Tax");
                _Tax = value;
                this.RaisePropertyChanged("Tax");
            }
        }
    }

    [JsonProperty, DataMember]
    public decimal Total
    {
        get { return _Total; }
        set
        {
            if (_Total != value)
            {
                this.RaisePropertyChanging("Total");
                _Total = value;
                this.RaisePropertyChanged("Total");
            }
        }
    }

    [JsonProperty, DataMember]
    public DateTime PurchaseOrderDate
    {
        get { return _PurchaseOrderDate; }
        set
        {
            if (_PurchaseOrderDate != value)
            {
                this.RaisePropertyChanging("PurchaseOrderDate");
                _PurchaseOrderDate = value;
                this.RaisePropertyChanged("PurchaseOrderDate");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public DateTime DeliveryDate
    {
        get { return _DeliveryDate; }
        set
        {
            if (_DeliveryDate != value)
            {
                this.RaisePropertyChanging("DeliveryDate");
                _DeliveryDate = value;
                this.RaisePropertyChanged("DeliveryDate");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public bool IsTaxExempt
    {
        get { return _IsTaxExempt; }
        set
        {
            if (_IsTaxExempt != value)
            {
                this.RaisePropertyChanging("IsTaxExempt");
                _IsTaxExempt = value;
                this.RaisePropertyChanged("IsTaxExempt");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public int TaxCalculationMethodId
    {
        get { return _TaxCalculationMethodId; }
        set
        {
            if (_TaxCalculationMethodId != value)
            {
                this.RaisePropertyChanging("TaxCalculationMethodId");
                _TaxCalculationMethodId = value;
                this.RaisePropertyChanged("TaxCalculationMethodId");
                // Runs after the change events; it rebuilds the method object and pushes the new
                // tax mode to every line.
                this.OnTaxCalculationMethodIdChanged();
            }
        }
    }
    
    [JsonProperty, DataMember]
    public bool IsSentToSupplier
    {
        get { return _IsSentToSupplier; }
        set
        {
            if (_IsSentToSupplier != value)
            {
                this.RaisePropertyChanging("IsSentToSupplier");
                _IsSentToSupplier = value;
                this.RaisePropertyChanged("IsSentToSupplier");
            }
        }
    }

    [JsonProperty, DataMember]
    public int Status
    {
        get { return _Status; }
        set
        {
            if (_Status != value)
            {
                this.RaisePropertyChanging("Status");
                _Status = value;
                this.RaisePropertyChanged("Status");
                // Runs after the change events so the dependent captions and total rows are
                // updated from the new status.
                this.OnStatusChanged();
            }
        }
    }

    [JsonProperty, DataMember]
    public Guid DocumentFormatId
    {
        get { return _DocumentFormatId; }
        set
        {
            if (_DocumentFormatId != value)
            {
                // Both parents are fetched before the key changes, because after the write the old
                // parent could no longer be found from the stored key.
                var oldEntity_DocumentFormat = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), _DocumentFormatId);
                var newEntity_DocumentFormat = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), value);
                // Changing events go to this entity and to both the old and the new parent before
                // the write, and changed events go to all of them after, so each side's
                // PurchaseOrders list can react.
                this.RaisePropertyChanging("DocumentFormatId");
                this.RaisePropertyChanging("DocumentFormat");
                if (oldEntity_DocumentFormat != null)
                    oldEntity_DocumentFormat.RaisePropertyChanging("PurchaseOrders");
                if (newEntity_DocumentFormat != null)
                    newEntity_DocumentFormat.RaisePropertyChanging("PurchaseOrders");
                // Between the changing and changed events the key is written once; a null context
                // skips the parent events and just updates this entity.
                _DocumentFormatId = value;
                this.RaisePropertyChanged("DocumentFormatId");
                this.RaisePropertyChanged("DocumentFormat");
                if (oldEntity_DocumentFormat != null)
                    oldEntity_DocumentFormat.RaisePropertyChanged("PurchaseOrders");
                if (newEntity_DocumentFormat != null)
                    newEntity_DocumentFormat.RaisePropertyChanged("PurchaseOrders");
            }
        }
    }
    
    [JsonProperty, DataMember]
    public Guid SupplierId
    {
        get { return _SupplierId; }
        set
        {
            if (_SupplierId != value)
            {
                // Same old/new parent pattern as DocumentFormatId, applied to the supplier and its
                // PurchaseOrders list.
                var oldEntity_Supplier = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SupplierEntity), _SupplierId);
                var newEntity_Supplier = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SupplierEntity), value);
                this.RaisePropertyChanging("SupplierId");
                this.RaisePropertyChanging("Supplier");
                if (oldEntity_Supplier != null)
                    oldEntity_Supplier.RaisePropertyChanging("PurchaseOrders");
                if (newEntity_Supplier != null)
                    newEntity_Supplier.RaisePropertyChanging("PurchaseOrders");
                _SupplierId = value;
                this.RaisePropertyChanged("SupplierId");
                this.RaisePropertyChanged("Supplier");
                if (oldEntity_Supplier != null)
                    oldEntity_Supplier.RaisePropertyChanged("PurchaseOrders");
                if (newEntity_Supplier != null)
                    newEntity_Supplier.RaisePropertyChanged("PurchaseOrders");
                // Called only after every notification has gone out, so OnSupplierChanged sees the
                // new Supplier when it reads the navigation property.
                OnSupplierChanged();
            }
        }
    }
    
    [JsonProperty, DataMember]
    public Guid? JobId
    {
        get { return _JobId; }
        set
        {
            if (_JobId != value)
            {
                // Nullable key: a null old or new JobId is passed to the lookup as it is.
                var oldEntity_Job = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), _JobId);
                var newEntity_Job = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), value);
                this.RaisePropertyChanging("JobId");
                this.RaisePropertyChanging("Job");
                if (oldEntity_Job != null)
                    oldEntity_Job.RaisePropertyChanging("PurchaseOrders");
                if (newEntity_Job != null)
                    newEntity_Job.RaisePropertyChanging("PurchaseOrders");
                _JobId = value;
                this.RaisePropertyChanged("JobId");
                this.RaisePropertyChanged("Job");
                if (oldEntity_Job != null)
                    oldEntity_Job.RaisePropertyChanged("PurchaseOrders");
                if (newEntity_Job != null)
                    newEntity_Job.RaisePropertyChanged("PurchaseOrders");
            }
        }
    }

    /// <summary>
    /// Navigation property with no backing field: it looks up the document format by
    /// DocumentFormatId on each read.
    /// </summary>
    public DocumentFormatEntity DocumentFormat
    {
        get
        {
            // Guid.Empty means no format is set, and a detached entity has nothing to search, so
            // both cases return null.
            if (this.DomainContext == null || this.DocumentFormatId == default(Guid))
                return null;
            return this.DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), this.DocumentFormatId));
        }
        set
        {
            // The comparison goes through the getter, so setting the entity that is already linked
            // raises no events.
            if (this.DocumentFormat == value)
                return;
            if (value != null)
            {
                // Throws unless both entities are attached to the same DomainContext, because the
                // link is held only as a key that this context must be able to resolve.
                if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    throw new Exception(NavigationPropertyDomainContextError);
                // Assigning the key runs the DocumentFormatId setter, which raises the events for
                // this entity and both parents.
                this.DocumentFormatId = (Guid)value.Key;
            }
            else
                this.DocumentFormatId = default(Guid);
            // Raised here as well as in the key setter, so a change made through this property
            // gets a second DocumentFormat changed event.
            this.RaisePropertyChanged("DocumentFormat");
        }
    }
    
    /// <summary>
    /// Optional job link, resolved from the nullable JobId; a missing key returns null without a
    /// lookup.
    /// </summary>
    public JobEntity Job
    {
        get
        {
            if (this.DomainContext == null || !this.JobId.HasValue)
                return null;
            return this.DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
        }
        set
        {
            if (this.Job == value)
                return;
            if (value != null)
            {
                if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    throw new Exception(NavigationPropertyDomainContextError);
                this.JobId = (Guid?)value.Key;
            }
            else
                this.JobId = default(Guid?);
            this.RaisePropertyChanged("Job");
        }
    }
    
    /// <summary>
    /// Resolves the supplier from SupplierId, treating Guid.Empty as unset; setting it follows the
    /// same checks as DocumentFormat.
    /// </summary>
    public SupplierEntity Supplier
    {
        get
        {
            if (this.DomainContext == null || this.SupplierId == default(Guid))
                return null;
            return this.DomainContext.FindEntityByEntityKey<SupplierEntity>(new EntityKey(typeof(SupplierEntity), this.SupplierId));
        }
        set
        {
            if (this.Supplier == value)
                return;
            if (value != null)
            {
                if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                    throw new Exception(NavigationPropertyDomainContextError);
                this.SupplierId = (Guid)value.Key;
            }
            else
                this.SupplierId = default(Guid);
            this.RaisePropertyChanged("Supplier");
        }
    }

    /// <summary>
    /// Builds a new list on each read by scanning every line entity in the context for a matching
    /// PurchaseOrderId. This getter has no null check on DomainContext, so it is only usable on an
    /// attached entity.
    /// </summary>
    public IEnumerable<PurchaseOrderLineEntity> PurchaseOrderLines
    {
        get
        {
            var purchaseOrderLines = new List<PurchaseOrderLineEntity>();
            foreach (PurchaseOrderLineEntity purchaseOrderLine in this.DomainContext.GetEntitySet<PurchaseOrderLineEntity>())
            {
                // Key is cast back to Guid so that Guid equality is used rather than comparing
                // boxed objects.
                if (purchaseOrderLine.PurchaseOrderId == (Guid) this.Key)
                    purchaseOrderLines.Add(purchaseOrderLine);
            }

            IEnumerable<PurchaseOrderLineEntity> sortedPurchaseOrderLines = purchaseOrderLines;
            
            // The sort hook returns a lazy OrderBy, so the ordering runs again each time the
            // result is enumerated, while the filtered list stays the one built on this read.
            this.OnSortPurchaseOrderLines(purchaseOrderLines, ref sortedPurchaseOrderLines);

            return sortedPurchaseOrderLines;
        }
    }
    
    /// <summary>
    /// Notes whose PurchaseOrderId matches this order, returned in order of CreatedOn.
    /// </summary>
    public IEnumerable<PurchaseOrderNoteEntity> PurchaseOrderNotes
    {
        get
        {
            var purchaseOrderNotes = new List<PurchaseOrderNoteEntity>();
            foreach (PurchaseOrderNoteEntity purchaseOrderNote in this.DomainContext.GetEntitySet<PurchaseOrderNoteEntity>())
            {
                if (purchaseOrderNote.PurchaseOrderId == (Guid) this.Key)
                    purchaseOrderNotes.Add(purchaseOrderNote);
            }

            IEnumerable<PurchaseOrderNoteEntity> sortedPurchaseOrderNotes = purchaseOrderNotes;

            this.OnSortPurchaseOrderNotes(purchaseOrderNotes, ref sortedPurchaseOrderNotes);

            return sortedPurchaseOrderNotes;
        }
    }
    
    /// <summary>
    /// Same key filter as the other child collections, but the list comes back in the context's own
    /// order with no sort hook.
    /// </summary>
    public IEnumerable<PurchaseOrderNoteAttachmentEntity> PurchaseOrderNoteAttachments
    {
        get
        {
            var purchaseOrderNoteAttachments = new List<PurchaseOrderNoteAttachmentEntity>();
            foreach (PurchaseOrderNoteAttachmentEntity purchaseOrderNoteAttachment in this.DomainContext.GetEntitySet<PurchaseOrderNoteAttachmentEntity>())
            {
                if (purchaseOrderNoteAttachment.PurchaseOrderId == (Guid) this.Key)
                    purchaseOrderNoteAttachments.Add(purchaseOrderNoteAttachment);
            }

            return purchaseOrderNoteAttachments;
        }
    }
    
    /// <summary>
    /// Stored tax total rows for this order, ordered by Description; CalcTaxTotals rewrites these
    /// rows and CalcTotals sums their Total.
    /// </summary>
    public IEnumerable<PurchaseOrderTaxTotalEntity> PurchaseOrderTaxTotals
    {
        get
        {
            var purchaseOrderTaxTotals = new List<PurchaseOrderTaxTotalEntity>();
            foreach (PurchaseOrderTaxTotalEntity purchaseOrderTaxTotal in this.DomainContext.GetEntitySet<PurchaseOrderTaxTotalEntity>())
            {
                if (purchaseOrderTaxTotal.PurchaseOrderId == (Guid) this.Key)
                    purchaseOrderTaxTotals.Add(purchaseOrderTaxTotal);
            }

            IEnumerable<PurchaseOrderTaxTotalEntity> sortedPurchaseOrderTaxTotals = purchaseOrderTaxTotals;

            this.OnSortPurchaseOrderTaxTotals(purchaseOrderTaxTotals, ref sortedPurchaseOrderTaxTotals);

            return sortedPurchaseOrderTaxTotals;
        }
    }

    /// <summary>
    /// Notifies the PurchaseOrders list on each of the three parent types, using the raw fields, so
    /// parents can refresh when this entity is added or removed.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        RaiseParentCollectionChanged(context, this._DocumentFormatId, typeof(DocumentFormatEntity), "PurchaseOrders");
        RaiseParentCollectionChanged(context, this._SupplierId, typeof(SupplierEntity), "PurchaseOrders");
        // The nullable job key is passed as is, so the helper receives null when the order has no
        // job.
        RaiseParentCollectionChanged(context, this._JobId, typeof(JobEntity), "PurchaseOrders");
    }

    /// <summary>
    /// Keeps Description as the plain-text form of the formatted text; assigning it raises
    /// Description's own change events.
    /// </summary>
    private void OnFormattedDescriptionChanged()
    {
        this.Description = HtmlConverter.ConvertToPlainText(this.FormattedDescription);
    }

    /// <summary>
    /// Fires only when attached and outside a copy, so loading or cloning an order does not rewrite
    /// its lines' tax.
    /// </summary>
    private void OnTaxCalculationMethodIdChanged()
    {
        if (this.DomainContext == null || this.InCopyOperation)
            return;
        // Assigning the property writes the same Id back when the lookup finds a match, and
        // because that setter only acts on a change, this does not recurse.
        TaxCalculationMethod = this.CreateTaxCalculationMethod(this.TaxCalculationMethodId);
        // No-tax mode sets every line to no tax; any other method sets every line to the default
        // tax. Each branch ends in one CalcTotals.
        if (this.TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
            this.SetToNoTax();
        else
            this.SetToDefaultTax();
        // HasNoTax is computed from the Id, so it is re-announced here rather than by a setter.
        this.RaisePropertyChanged("HasNoTax");
    }

    /// <summary>
    /// StatusCaption, the combined caption and both CanUpdate flags derive from Status, so their
    /// change events are raised by hand.
    /// </summary>
    private void OnStatusChanged()
    {
        this.RaisePropertyChanged("StatusCaption");
        this.RaisePropertyChanged("PurchaseOrderNumberAndStatusCaption");
        this.RaisePropertyChanged("CanUpdate");
        this.RaisePropertyChanged("CanUpdateNotes");
        // Total rows are rebuilt only when attached, since UpdateTotalItems reads the tax total
        // rows through the context.
        if (this.DomainContext != null)
            this.UpdateTotalItems();
    }

    /// <summary>
    /// Runs after SupplierId changes; it refreshes the supplier display fields and copies the
    /// supplier's defaults onto the order.
    /// </summary>
    private void OnSupplierChanged()
    {
        // Skipped for detached entities and during copies, so copied orders keep their own format
        // and tax method.
        if (this.DomainContext == null || this.InCopyOperation)
            return;

        this.RaisePropertyChanged(nameof(SupplierAddress));
        this.RaisePropertyChanged(nameof(SupplierContact));
        this.RaisePropertyChanged(nameof(SupplierCallingPhoneNumber));
        this.RaisePropertyChanged(nameof(SupplierMobileNumber));
        this.RaisePropertyChanged(nameof(SupplierEmail));
        this.RaisePropertyChanged(nameof(SupplierName));

        // With no supplier, the display fields above now read null and there are no defaults to
        // copy.
        if (this.Supplier == null)
            return;

        // Assigning DocumentFormat goes through its setter, which needs the supplier's format to
        // be in this entity's context.
        if (this.DocumentFormat != this.Supplier.DocumentFormat)
            this.DocumentFormat = this.Supplier.DocumentFormat;
        // Setting the Id already runs OnTaxCalculationMethodIdChanged, which recalculates;
        // CalcTotals then runs a second time.
        if (this.TaxCalculationMethodId != this.Supplier.TaxCalculationMethodId)
        {
            this.TaxCalculationMethodId = this.Supplier.TaxCalculationMethodId;
            this.CalcTotals();
        }

        // Raised last, so handlers see the updated format, tax method and totals; the event args
        // are null.
        this.ContactChanged?.Invoke(this, null);
    }

    /// <summary>
    /// Lines are ordered by SortOrder. OrderBy is stable, so lines with equal SortOrder keep the
    /// order they were found in.
    /// </summary>
    private void OnSortPurchaseOrderLines(IEnumerable<PurchaseOrderLineEntity> purchaseOrderLines, ref IEnumerable<PurchaseOrderLineEntity> sortedPurchaseOrderLines)
    {
        sortedPurchaseOrderLines = purchaseOrderLines.OrderBy(pol => pol.SortOrder);
    }

    /// <summary>
    /// Notes are ordered oldest first by CreatedOn.
    /// </summary>
    private void OnSortPurchaseOrderNotes(IEnumerable<PurchaseOrderNoteEntity> purchaseOrderNotes, ref IEnumerable<PurchaseOrderNoteEntity> sortedPurchaseOrderNotes)
    {
        sortedPurchaseOrderNotes = purchaseOrderNotes.OrderBy(pon => pon.CreatedOn);
    }

    /// <summary>
    /// Tax totals are ordered by their description text.
    /// </summary>
    private void OnSortPurchaseOrderTaxTotals(IEnumerable<PurchaseOrderTaxTotalEntity> purchaseOrderTaxTotals, ref IEnumerable<PurchaseOrderTaxTotalEntity> sortedPurchaseOrderTaxTotals)
    {
        sortedPurchaseOrderTaxTotals = purchaseOrderTaxTotals.OrderBy(tt => tt.Description);
    }

    /// <summary>
    /// Raised at the end of OnSupplierChanged, and only when a supplier is set.
    /// </summary>
    public event EventHandler ContactChanged;

    /// <summary>
    /// Maps the contact interface onto Supplier.
    /// </summary>
    public IContact Contact
    {
        get { return this.Supplier; }
        // A contact that is not a SupplierEntity becomes null through the cast, which clears the
        // supplier.
        set { this.Supplier = value as SupplierEntity; }
    }
    
    /// <summary>
    /// Exposes the sorted purchase order lines through the invoice line interface.
    /// </summary>
    public IEnumerable<IInvoiceLineItem> LineItems
    {
        get { return this.PurchaseOrderLines; }
    }
    
    /// <summary>
    /// Only Draft orders can be edited; OnStatusChanged raises CanUpdate whenever Status changes.
    /// </summary>
    public override bool CanUpdate
    {
        get { return this.Status == PurchaseOrderStatus.Draft; }
    }

    /// <summary>
    /// Notes stay editable whatever the status.
    /// </summary>
    public bool CanUpdateNotes
    {
        get { return true; }
    }
    
    /// <summary>
    /// Derived from the stored Id, so it stays valid even when the TaxCalculationMethod object has
    /// not been built yet.
    /// </summary>
    public bool HasNoTax
    {
        get { return this.TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax; }
    }

    /// <summary>
    /// Object form of TaxCalculationMethodId, cached so it need not be looked up on every read.
    /// </summary>
    private TaxCalculationMethod _taxCalculationMethod;
    public TaxCalculationMethod TaxCalculationMethod
    {
        get { return _taxCalculationMethod; }
        set
        {
            // Reference comparison: the same instance assigned again does nothing.
            if (_taxCalculationMethod != value)
            {
                _taxCalculationMethod = value;
                // A null method stores Id 0; writing the Id fires its setter, which may run
                // OnTaxCalculationMethodIdChanged.
                this.TaxCalculationMethodId = value == null ? 0 : value.Id;
                this.RaisePropertyChanged("TaxCalculationMethod");
            }
        }
    }
    
    /// <summary>
    /// Maps the three known status values to localized text; any other value gives an empty string.
    /// </summary>
    public string StatusCaption
   	{
		get
		{
            if (this.Status == PurchaseOrderStatus.Draft)
                return AppStrings.Draft;
            if (this.Status == PurchaseOrderStatus.Unbilled)
                return AppStrings.Unbilled;
            if (this.Status == PurchaseOrderStatus.Billed)
                return AppStrings.Billed;
            // Unknown statuses yield an empty caption rather than throwing.
            return "";
        }
   	}
    
	/// <summary>
	/// Joins the number and status caption with one space, for example "PO-12" and "Draft" give
	/// "PO-12 Draft"; an unknown status leaves a trailing space.
	/// </summary>
	public string PurchaseOrderNumberAndStatusCaption
	{
		get
		{
			var caption = new StringBuilder();
			caption.Append(this.PurchaseOrderNumber);
            caption.Append(" " + this.StatusCaption);
			return caption.ToString();
        }
	}

    /// <summary>
    /// Cached display rows. The first read of TotalItems builds them, and UpdateTotalItems keeps
    /// the same row objects when only amounts change.
    /// </summary>
    private List<TotalItem> _totalItems;
    public IEnumerable<TotalItem> TotalItems
    {
        get
        {
            // Built lazily on first read, so the property never returns null.
            if (_totalItems == null)
                this.UpdateTotalItems();
            return _totalItems;
        }
    }
    
    #region IInvoice Members

    /// <summary>
    /// Write-only in effect: reading always gives null, and writing formats the address into
    /// DeliveryAddress.
    /// </summary>
    public GeoAddress GeoAddress
    {
        get { return null; }
        set 
        {
            // A null address is ignored, which leaves the current DeliveryAddress in place.
            if (value == null)
                return;
            this.ApplyFormattedAddress(value);
        }
    }

    /// <summary>
    /// Auto-property with no logic; the IsInvoiceDRCEnabled member just below is a fixed false.
    /// </summary>
    public bool DRCEnabled { get; set; }

    /// <summary>
    /// Forwards to TaxCalculationMethod, so setting it has the same side effects.
    /// </summary>
    public TaxCalculationMethod SelectedTaxCalculationMethod
    {
        get { return TaxCalculationMethod; }
        set { TaxCalculationMethod = value; }
    }

    public bool IsInvoiceDRCEnabled => false;
    #endregion

    /// <summary>
    /// async void: the setter returns before formatting finishes, so DeliveryAddress changes later,
    /// when the await completes.
    /// </summary>
    private async void ApplyFormattedAddress(GeoAddress geoAddress)
    {
        this.DeliveryAddress = await AddressHelper.GetFormattedAddressAsync(geoAddress);
    }

    /// <summary>
    /// Rebuilds the per-rate tax totals for this order's lines, then makes the stored rows match.
    /// Example: default rate "GST" 10 plus lines of 100 and 50 at "GST" 10 and 20 at "Zero" 0 give
    /// two groups, GST with amount 150 and Zero with amount 20.
    /// </summary>
    public void CalcTaxTotals()
    {
        // Does nothing while calculations are suspended; the matching CalcTotals after the resume
        // performs the work.
        if (this._suspendCalcTotalCount != 0)
            return;

        // A working list of new, unattached rows; only their amounts are copied into the stored
        // rows at the end.
        var newTaxTotals = new List<PurchaseOrderTaxTotalEntity>();

        // Add default tax
        var defaultTaxRate = this.GetDefaultTaxRate(null);
        // The default rate is always listed first, even when no line uses it, so its row is kept
        // and shown.
        var defaultTaxTotal = this.CreateTaxTotal(defaultTaxRate.Description, defaultTaxRate.Rate);
        newTaxTotals.Add(defaultTaxTotal);

        // Add tax from line items.
        foreach (var purchaseOrderLine in this.PurchaseOrderLines)
        {
            // Lines with no tax rate description are left out of every group; lines with the same
            // description and rate are summed into one group.
            if (!string.IsNullOrEmpty(purchaseOrderLine.TaxRateDescription))
                this.FindOrAddPurchaseOrderTaxTotal(newTaxTotals, purchaseOrderLine.TaxRateDescription, purchaseOrderLine.TaxRatePercentage).Amount += purchaseOrderLine.Amount;
        }

        // Update tax amounts.
        foreach (var newTaxTotal in newTaxTotals)
            newTaxTotal.Total = CalcTotalForTaxTotal(newTaxTotal);

        // Remove redundant tax totals from repository.
        foreach (var taxTotal in this.PurchaseOrderTaxTotals.Where(tt => this.FindPurchaseOrderTaxTotal(newTaxTotals, tt.Description, tt.Rate) == null).ToList())
            if (taxTotal != defaultTaxTotal)
            {
                // Removal goes through the shared default context rather than this entity's
                // DomainContext.
                MellatraDomainContext.Default.PurchaseOrderTaxTotals.Remove(taxTotal);
            }

        // Copy new tax amounts to repository.
        foreach (var taxTotal in newTaxTotals)
        {
            // This overload takes the IEnumerable, so a missing row is created and added to the
            // default context with PurchaseOrder set, not to a local list.
            var tot = this.FindOrAddPurchaseOrderTaxTotal(this.PurchaseOrderTaxTotals, taxTotal.Description, taxTotal.Rate);
            tot.Amount = taxTotal.Amount;
            tot.Total = taxTotal.Total;
            tot.UpdateTotalCaption();
        }

        // One notification after all rows are updated, rather than one per row.
        this.RaisePropertyChanged("PurchaseOrderTaxTotals");
    }

    /// <summary>
    /// Gets a group's tax in one of two ways chosen by a system option: by summing the tax already
    /// on the matching lines, or by applying the rate to the group's summed amount with the order's
    /// tax method.
    /// </summary>
    private decimal CalcTotalForTaxTotal(PurchaseOrderTaxTotalEntity taxTotal)
    {
        var tax = 0m;
        // In line mode, each line's own rounded tax is added up, so the group can differ from rate
        // times amount by rounding.
        if (AppContext.Current.SystemOptions.CalcaulteTaxOnLineItems)
        {
            foreach (var purchaseOrderLine in this.PurchaseOrderLines)
            {
                if (purchaseOrderLine.TaxRateDescription == taxTotal.Description && purchaseOrderLine.TaxRatePercentage == taxTotal.Rate)
                    tax += purchaseOrderLine.Tax;
            }
        }
        else
        {
            // Otherwise tax comes from the aggregated amount; the tax method Id is passed so the
            // helper can treat the amount as tax-inclusive or exclusive.
            tax = TaxHelper.CalculateTax(taxTotal.Amount, taxTotal.Rate, this.TaxCalculationMethodId);
        }
        return tax;
    }

    /// <summary>
    /// Working-list overload: a new row is appended to the list only, with nothing attached to a
    /// context.
    /// </summary>
    private PurchaseOrderTaxTotalEntity FindOrAddPurchaseOrderTaxTotal(List<PurchaseOrderTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
    {
        var taxTotal = this.FindPurchaseOrderTaxTotal(taxTotals, taxDescription, taxRatePercentage);
        if (taxTotal == null)
        {
            taxTotal = this.CreateTaxTotal(taxDescription, taxRatePercentage);
            taxTotals.Add(taxTotal);
        }
        return taxTotal;
    }

    /// <summary>
    /// Stored-row overload: a new row is added to the default context and linked to this order. The
    /// compile-time argument type decides between the two overloads.
    /// </summary>
    private PurchaseOrderTaxTotalEntity FindOrAddPurchaseOrderTaxTotal(IEnumerable<PurchaseOrderTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
    {
        var taxTotal = this.FindPurchaseOrderTaxTotal(taxTotals, taxDescription, taxRatePercentage);
        if (taxTotal == null)
        {
            taxTotal = this.CreateTaxTotal(taxDescription, taxRatePercentage);
            MellatraDomainContext.Default.PurchaseOrderTaxTotals.Add(taxTotal);
            // Linking sets the row's parent, which the PurchaseOrderTaxTotals filter then matches
            // by PurchaseOrderId.
            taxTotal.PurchaseOrder= this;
        }
        return taxTotal;
    }

    /// <summary>
    /// Fresh row with a new Id and zero amounts; callers fill in Amount and Total.
    /// </summary>
    private PurchaseOrderTaxTotalEntity CreateTaxTotal(string taxDescription, decimal taxRatePercentage)
    {
        return new PurchaseOrderTaxTotalEntity
        {
            Id = Guid.NewGuid(),
            Description = taxDescription,
            Rate = taxRatePercentage
        };
    }

    /// <summary>
    /// Matches on both description and rate, so the same description at two rates makes two
    /// separate groups.
    /// </summary>
    private PurchaseOrderTaxTotalEntity FindPurchaseOrderTaxTotal(IEnumerable<PurchaseOrderTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
    {
        return taxTotals.Where(tt => tt.Description == taxDescription && tt.Rate == taxRatePercentage).FirstOrDefault();
    }

    /// <summary>
    /// Suspends recalculation while each line switches to no tax, so the loop causes one
    /// recalculation instead of one per line.
    /// </summary>
    private void SetToNoTax()
    {
        // The counter nests: CalcTotals only runs once every suspend has been matched by a resume.
        this.SuspendCalcTotals();
        try
        {
            foreach (var purchaseOrderLine in this.PurchaseOrderLines)
                purchaseOrderLine.SetToNoTax();
        }
        finally
        {
            // In finally, so even if a line throws, the counter is restored and totals reflect the
            // lines that did change.
            this.ResumeCalcTotals();
            this.CalcTotals();
        }
    }

    /// <summary>
    /// Same batching as SetToNoTax, but each line is put back on its default tax.
    /// </summary>
    private void SetToDefaultTax()
    {
        this.SuspendCalcTotals();
        try
        {
            foreach (var purchaseOrderLine in this.PurchaseOrderLines)
                purchaseOrderLine.SetToDefaultTax();
        }
        finally
        {
            this.ResumeCalcTotals();
            this.CalcTotals();
        }
    }

    /// <summary>
    /// Order matters: tax rows are rebuilt first, because Tax is summed from their Totals, and the
    /// display rows are refreshed last.
    /// </summary>
    public void CalcTotals()
    {
        if (this._suspendCalcTotalCount != 0)
            return;

        // CalcTaxTotals repeats the suspend check, which is already known to be zero at this
        // point.
        this.CalcTaxTotals();
        this.SubTotal = this.PurchaseOrderLines.Select(pol => pol.Amount).Sum();
        this.Discount = this.PurchaseOrderLines.Select(pol => pol.DiscountAmount).Sum();
        this.Tax = this.PurchaseOrderTaxTotals.Select(tt => tt.Total).Sum();
        // Inclusive pricing already contains the tax. Example: SubTotal 110 with Tax 10 gives
        // Total 110 when inclusive; SubTotal 100 with Tax 10 gives 110 when exclusive.
        this.Total = this.TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive ? this.SubTotal : this.SubTotal + this.Tax;
        // Refreshes the display rows after every figure has been assigned.
        this.UpdateTotalItems();
    }

    /// <summary>
    /// Re-prices every line with recalculation suspended, then recalculates once.
    /// </summary>
    public void RefreshPrices()
    {
        this.SuspendCalcTotals();
        try
        {
            foreach (var purchaseOrderLine in this.PurchaseOrderLines)
            {
                purchaseOrderLine.RefreshUnitPrice();
            }
        }
        finally
        {
            this.ResumeCalcTotals();
            CalcTotals();
        }
    }

    /// <summary>
    /// No-tax mode always returns the system's no-tax rate and ignores the preference; otherwise
    /// the preferred rate is used, or the system default when it is null.
    /// </summary>
    public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferedTaxRate)
    {
        if (this.TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
            return AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
        return preferedTaxRate ?? AppContext.Current.SystemOptions.DefaultTaxRate;
    }

    /// <summary>
    /// Nesting depth of suspensions; zero means totals may be calculated.
    /// </summary>
    private int _suspendCalcTotalCount;
    /// <summary>
    /// Each call must be paired with a ResumeCalcTotals, as the try/finally blocks above do.
    /// </summary>
    public void SuspendCalcTotals()
    {
        _suspendCalcTotalCount++;
    }

    /// <summary>
    /// Resume only lowers the counter; callers must call CalcTotals themselves to apply the pending
    /// changes.
    /// </summary>
    public void ResumeCalcTotals()
    {
        _suspendCalcTotalCount--;
    }

    /// <summary>
    /// Sets the sequence and the display number together from a generated value.
    /// </summary>
    public void SetPurchaseOrderNumber(SequencedNumber sequencedNumber)
    {
        this.PurchaseOrderSequence = sequencedNumber.Sequence;
        this.PurchaseOrderNumber = sequencedNumber.Number;
        // Raised by hand because the PurchaseOrderNumber setter does not announce the combined
        // caption.
        this.RaisePropertyChanged(nameof(PurchaseOrderNumberAndStatusCaption));
    }

    /// <summary>
    /// Rebuilds the total rows in display order: Discount, Subtotal, one row for each non-zero-rate
    /// tax total, then Total.
    /// </summary>
    public void UpdateTotalItems()
    {
        // Creates an empty list on first use, so the comparison below sees a count of zero and
        // replaces it.
        if (_totalItems == null)
            _totalItems = new List<TotalItem>();

        // Create new items.
        List<TotalItem> newTotalItems = new List<TotalItem>();
        // Example: one non-zero tax total gives four rows; a zero-rate tax total adds no row.
        newTotalItems.Add(new TotalItem(AppStrings.Discount, this.Discount));
        newTotalItems.Add(new TotalItem(AppStrings.Subtotal, this.SubTotal));
        foreach (var taxTotal in this.PurchaseOrderTaxTotals)
        {
            if (!taxTotal.IsZeroRate)
            {
                newTotalItems.Add(new TotalItem(taxTotal.TotalCaption, taxTotal.Total));
            }
        }
        newTotalItems.Add(new TotalItem(AppStrings.Total, this.Total));

        // A different number of rows means the set of tax rates changed, so the whole list must be
        // replaced.
        var isTotalItemsChanged = !(_totalItems.Count == newTotalItems.Count);

        if (!isTotalItemsChanged)
        {
            // With equal counts, the captions are compared position by position; any mismatch also
            // forces replacement.
            for (var i = 0; i < _totalItems.Count; i++)
            {
                if (_totalItems[i].Caption != newTotalItems[i].Caption)
                {
                    isTotalItemsChanged = true;
                    break;
                }
            }
        }

        // New items are different caption from original so update list
        if (isTotalItemsChanged)
        {
            // A new list instance plus a TotalItems change event lets bound views rebuild their
            // rows.
            _totalItems = newTotalItems;
            this.RaisePropertyChanged(nameof(TotalItems));
        }
        // Changes to values so update values only
        else
        {
            // Same captions: the existing row objects are kept and only their Amount is updated,
            // so views can update values in place.
            for (var i = 0; i < _totalItems.Count; i++)
                _totalItems[i].Amount = newTotalItems[i].Amount;
        }
    }

    /// <summary>
    /// After loading, the tax method object is rebuilt from the stored Id, and the child
    /// collections are announced so views read them now that the context is available.
    /// </summary>
    protected override void OnLoaded(DomainContext context)
    {
        // The Id read back equals the stored one when a match is found, so no tax reset runs
        // during load.
        TaxCalculationMethod = this.CreateTaxCalculationMethod(this.TaxCalculationMethodId);
        this.RaisePropertyChanged(nameof(PurchaseOrderLines));
        this.RaisePropertyChanged(nameof(PurchaseOrderTaxTotals));
    }

    /// <summary>
    /// After a revert, persisted orders refresh their total rows from the restored values; newly
    /// added orders are skipped.
    /// </summary>
    protected override void OnReverted(DomainContext context)
    {
        if (this.EntityState != EntityState.Added)
            this.UpdateTotalItems();
    }

    /// <summary>
    /// Returns null when no known method has the given Id.
    /// </summary>
    private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
    {
        return TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
    }

    /// <summary>
    /// Supplier display fields: each reads through the supplier link and gives null when no
    /// supplier is set.
    /// </summary>
    public string SupplierAddress =>
        this.Supplier?.FormattedPhysicalAddress;

    public string SupplierContact =>
        this.Supplier?.Contact;

    /// <summary>
    /// The mobile number is preferred; the landline is used only when the mobile number is null.
    /// </summary>
    public string SupplierCallingPhoneNumber =>
        this.Supplier?.MobileNumber ?? this.Supplier?.PhoneNumber;

    public string SupplierMobileNumber =>
        this.Supplier?.MobileNumber;

    public string SupplierEmail =>
        this.Supplier?.Email;

    public string SupplierName =>
        this.Supplier?.SupplierName;
}
