/*
 * Keeps an invoice template's header fields, its links to a price group and document format, and
 * the totals worked out from its lines. Every property setter raises a Changing notice, writes the
 * field, then raises a Changed notice. Some setters then call a handler: changing the tax method
 * resets each line's tax, and changing the price group refreshes line prices. Child lines, tax
 * totals, notes and attachments are not stored here; each read queries the DomainContext by this
 * template's Id. CalcTotals runs CalcTaxTotals, sums the header totals, then rebuilds the
 * TotalItems display list, and a shared suspend counter lets bulk line edits defer that work to a
 * single recalculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Contains Metadata definitions for the InvoiceTemplateEntity class 
    /// </summary>
    [Metadata(typeof(InvoiceTemplateEntity.InvoiceTemplateEntityMetadata))]
    public class InvoiceTemplateEntity : Entity, IItemTemplate
    {
        /// <summary>
        /// Contains Metadata definitions for the InvoiceTemplateEntity class.
        /// </summary>
        public class InvoiceTemplateEntityMetadata
        {
            /// <summary>
            /// Gets or sets the InvoiceName.
            /// Displayed as TemplateName.
            /// </summary>
            [ValueRequired]
            [Description(typeof(AppStrings), "TemplateName")]
            public string InvoiceName { get; set; }

        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InvoiceTemplateEntity"/> class.
        ///</summary>
        public InvoiceTemplateEntity()
            : base()
        {
        }

        #endregion Constructors

        #region Property Methods


        /// <summary>
        /// Backing field for the key; the Id setter refuses to change it once the entity belongs to
        /// a DomainContext.
        /// </summary>
        private System.Guid _id;

        private string _invoiceName;

        private string _description;

        /// <summary>
        /// Rich-text source for Description: each change to it overwrites Description with a
        /// plain-text conversion.
        /// </summary>
        private string _formattedDescription;

        private System.DateTime _createdOn;

        private string _createdBy;

        /// <summary>
        /// Discount, SubTotal, Tax and Total are written by CalcTotals from the lines and tax
        /// totals, so values set directly last only until the next recalculation.
        /// </summary>
        private decimal _discount;

        private decimal _subTotal;

        private decimal _tax;

        private decimal _total;

        /// <summary>
        /// Stored numeric id of the tax method; _taxCalculationMethod holds the matching object,
        /// and each setter keeps the two in step.
        /// </summary>
        private int _taxCalculationMethodId;

        private bool _isTaxExempt;

        private System.Guid _priceGroupId;

        private System.Guid _documentFormatId;

        /// <summary>
        /// Nesting depth of SuspendCalcTotals calls; while it is nonzero, CalcTotals and
        /// CalcTaxTotals return without doing anything.
        /// </summary>
        private int _suspendCalcTotalCount;

        private TaxCalculationMethod _taxCalculationMethod;

        /// <summary>
        /// Cached display rows for the totals area; null until the first read of TotalItems or the
        /// first call to UpdateTotalItems.
        /// </summary>
        private List<TotalItem> _totalItems;


        /// <summary>
        /// Gets the persistent key for this Entity.
        /// </summary>
        public override object Key
        {
            // The child collection queries cast Key to Guid, so the key must stay the Guid Id.
            get { return this.Id; }
        }
        
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid Id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Setting the same value is a no-op, so no notifications and no key check run.
                if (this._id != value)
                {
                    // Once attached to a context the key is fixed; changing it then throws with
                    // KeyPropertyChangeError before any notification is raised.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    // Changing is raised before the write and Changed after it, so listeners see
                    // the old value first and then the new one; every setter here follows this
                    // order.
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Gets or sets the InvoiceName.
        /// Displayed as TemplateName.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string InvoiceName
        {
            get
            {
                return this._invoiceName;
            }
            set
            {
                if (this._invoiceName != value)
                {
                    this.RaisePropertyChanging("InvoiceName");
                    this._invoiceName = value;
                    this.RaisePropertyChanged("InvoiceName");
                    // TemplateName only forwards to InvoiceName, so its listeners need their own
                    // Changed notice here.
                    this.OnInvoiceTemplateNameChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                // Description is also overwritten each time FormattedDescription changes, so a
                // direct write here survives only until the next formatted edit.
                if (this._description != value)
                {
                    this.RaisePropertyChanging("Description");
                    this._description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets or sets the FormattedDescription.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string FormattedDescription
        {
            get
            {
                return this._formattedDescription;
            }
            set
            {
                if (this._formattedDescription != value)
                {
                    this.RaisePropertyChanging("FormattedDescription");
                    this._formattedDescription = value;
                    this.RaisePropertyChanged("FormattedDescription");
                    // Runs after the Changed notice, so the plain-text Description is rebuilt from
                    // the value just stored; that assignment raises Description's own notices.
                    this.OnFormattedDescriptionChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the CreatedOn.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.DateTime CreatedOn
        {
            get
            {
                return this._createdOn;
            }
            set
            {
                if (this._createdOn != value)
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._createdOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }

        /// <summary>
        /// Gets or sets the CreatedBy.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string CreatedBy
        {
            get
            {
                return this._createdBy;
            }
            set
            {
                if (this._createdBy != value)
                {
                    this.RaisePropertyChanging("CreatedBy");
                    this._createdBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Discount.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public decimal Discount
        {
            get
            {
                return this._discount;
            }
            set
            {
                if (this._discount != value)
                {
                    this.RaisePropertyChanging("Discount");
                    this._discount = value;
                    this.RaisePropertyChanged("Discount");
                }
            }
        }

        /// <summary>
        /// Gets or sets the SubTotal.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public decimal SubTotal
        {
            get
            {
                return this._subTotal;
            }
            set
            {
                if (this._subTotal != value)
                {
                    this.RaisePropertyChanging("SubTotal");
                    this._subTotal = value;
                    this.RaisePropertyChanged("SubTotal");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Tax.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public decimal Tax
        {
            get
            {
                return this._tax;
            }
            set
            {
                if (this._tax != value)
                {
                    this.RaisePropertyChanging("Tax");
                    this._tax = value;
                    this.RaisePropertyChanged("Tax");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Total.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public decimal Total
        {
            get
            {
                return this._total;
            }
            set
            {
                if (this._total != value)
                {
                    this.RaisePropertyChanging("Total");
                    this._total = value;
                    this.RaisePropertyChanged("Total");
                }
            }
        }

        /// <summary>
        /// Gets or sets the TaxCalculationMethodId.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public int TaxCalculationMethodId
        {
            get
            {
                return this._taxCalculationMethodId;
            }
            set
            {
                if (this._taxCalculationMethodId != value)
                {
                    this.RaisePropertyChanging("TaxCalculationMethodId");
                    this._taxCalculationMethodId = value;
                    this.RaisePropertyChanged("TaxCalculationMethodId");
                    // This handler swaps lines to no-tax or default tax and recalculates, but only
                    // when the entity is attached and not in a copy operation.
                    this.OnTaxCalculationMethodIdChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsTaxExempt.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool IsTaxExempt
        {
            get
            {
                return this._isTaxExempt;
            }
            set
            {
                if (this._isTaxExempt != value)
                {
                    this.RaisePropertyChanging("IsTaxExempt");
                    this._isTaxExempt = value;
                    this.RaisePropertyChanged("IsTaxExempt");
                }
            }
        }

        /// <summary>
        /// Gets or sets the PriceGroupId.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid PriceGroupId
        {
            get
            {
                return this._priceGroupId;
            }
            set
            {
                if (this._priceGroupId != value)
                {
                    //Get current possible entities to raise property changing on
                    var oldPriceGroup = this.DomainContext?.FindEntityByKey(typeof(JalneTia.PriceGroupEntity), this._priceGroupId);
                    var newPriceGroup = this.DomainContext?.FindEntityByKey(typeof(JalneTia.PriceGroupEntity), value);

                    this.RaisePropertyChanging("PriceGroupId");
                    // PriceGroup is computed from PriceGroupId on each read, so its listeners are
                    // told at the same moments.
                    this.RaisePropertyChanging("PriceGroup");

                    // Both the group left and the group joined are told their "Invoices"
                    // collection changes; either lookup may be null and is then skipped.
                    oldPriceGroup?.RaisePropertyChanging("Invoices");
                    newPriceGroup?.RaisePropertyChanging("Invoices");

                    this._priceGroupId = value;

                    this.RaisePropertyChanged("PriceGroupId");
                    this.RaisePropertyChanged("PriceGroup");

                    oldPriceGroup?.RaisePropertyChanged("Invoices");
                    newPriceGroup?.RaisePropertyChanged("Invoices");
                    // Called last, after all notices, so the PriceGroup getter inside the handler
                    // already resolves to the new group.
                    this.OnPriceGroupChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the DocumentFormatId.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid DocumentFormatId
        {
            get
            {
                return this._documentFormatId;
            }
            set
            {
                if (this._documentFormatId != value)
                {
                    //Get current possible entities to raise property changing on
                    var oldDocumentFormat = this.DomainContext?.FindEntityByKey(typeof(JalneTia.DocumentFormatEntity), this._documentFormatId);
                    var newDocumentFormat = this.DomainContext?.FindEntityByKey(typeof(JalneTia.DocumentFormatEntity), value);

                    this.RaisePropertyChanging("DocumentFormatId");
                    this.RaisePropertyChanging("DocumentFormat");

                    oldDocumentFormat?.RaisePropertyChanging("Invoices");
                    newDocumentFormat?.RaisePropertyChanging("Invoices");

                    this._documentFormatId = value;

                    this.RaisePropertyChanged("DocumentFormatId");
                    this.RaisePropertyChanged("DocumentFormat");

                    oldDocumentFormat?.RaisePropertyChanged("Invoices");
                    newDocumentFormat?.RaisePropertyChanged("Invoices");
                }
            }
        }

        /// <summary>
        /// Gets or sets the PriceGroup.
        ///</summary>
        public PriceGroupEntity PriceGroup
        {
            get
            {
                // Resolved on every read, never cached: null when detached or when the Id is the
                // empty Guid.
                if (this.DomainContext != null && this.PriceGroupId != default(System.Guid))
                {
                    return this.DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), this.PriceGroupId));
                }
                return null;
            }
            set
            {
                // Compared through the getter, so assigning the group already referenced by
                // PriceGroupId does nothing.
                if (this.PriceGroup != value)
                {
                    if (value != null)
                    {
                        // The group must belong to the same non-null context as this entity;
                        // otherwise this throws and PriceGroupId is left unchanged.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Goes through the PriceGroupId setter, so its notices and
                        // OnPriceGroupChanged run from here as well.
                        this.PriceGroupId = (System.Guid)value.Key;
                    }
                    else
                    {
                        // Assigning null clears the link by storing the empty Guid, which the
                        // getter then reads as no group.
                        this.PriceGroupId = default(System.Guid);
                    }
                    // PriceGroup Changed fires a second time here, after the PriceGroupId setter
                    // has already raised it.
                    this.RaisePropertyChanged("PriceGroup");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DocumentFormat.
        ///</summary>
        public DocumentFormatEntity DocumentFormat
        {
            get
            {
                // Same lookup rule as PriceGroup: a context and a non-empty DocumentFormatId are
                // both needed, otherwise null.
                if (this.DomainContext != null && this.DocumentFormatId != default(System.Guid))
                {
                    return this.DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), this.DocumentFormatId));
                }
                return null;
            }
            set
            {
                if (this.DocumentFormat != value)
                {
                    if (value != null)
                    {
                        // Same context rule as PriceGroup: a format from another context, or any
                        // use while detached, throws.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.DocumentFormatId = (System.Guid)value.Key;
                    }
                    else
                    {
                        this.DocumentFormatId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("DocumentFormat");
                }
            }
        }

        /// <summary>
        /// Gets the collection of InvoiceTemplateLine entities related to this entity.
        /// </summary>
        public IEnumerable<InvoiceTemplateLineEntity> InvoiceTemplateLines
        {
            get
            {
                // Each read runs a new query over the entity set by foreign key and copies the
                // result into a list. That list is then handed to the sort hook, whose OrderBy is
                // deferred and sorts again on each enumeration.
                var children = this.DomainContext.GetEntitySet<InvoiceTemplateLineEntity>().Where((x) => x.InvoiceTemplateId == (System.Guid)this.Key).ToList();
                IEnumerable<InvoiceTemplateLineEntity> sortedInvoiceTemplateLines = children;
                this.OnSortInvoiceTemplateLines(children, ref sortedInvoiceTemplateLines);
                return sortedInvoiceTemplateLines;
            }
        }

        /// <summary>
        /// Gets the collection of InvoiceTemplateTaxTotal entities related to this entity.
        /// </summary>
        public IEnumerable<InvoiceTemplateTaxTotalEntity> InvoiceTemplateTaxTotals
        {
            get
            {
                // Tax totals come back ordered by Description; CalcTaxTotals and UpdateTotalItems
                // both read this property several times per run.
                var children = this.DomainContext.GetEntitySet<InvoiceTemplateTaxTotalEntity>().Where((x) => x.InvoiceTemplateId == (System.Guid)this.Key).ToList();
                IEnumerable<InvoiceTemplateTaxTotalEntity> sortedInvoiceTemplateTaxTotals = children;
                this.OnSortInvoiceTemplateTaxTotals(children, ref sortedInvoiceTemplateTaxTotals);
                return sortedInvoiceTemplateTaxTotals;
            }
        }

        /// <summary>
        /// Gets the collection of InvoiceTemplateNote entities related to this entity.
        /// </summary>
        public IEnumerable<InvoiceTemplateNoteEntity> InvoiceTemplateNotes
        {
            get
            {
                // Notes are ordered by CreatedOn, oldest first.
                var children = this.DomainContext.GetEntitySet<InvoiceTemplateNoteEntity>().Where((x) => x.InvoiceTemplateId == (System.Guid)this.Key).ToList();
                IEnumerable<InvoiceTemplateNoteEntity> sortedInvoiceTemplateNotes = children;
                this.OnSortInvoiceTemplateNotes(children, ref sortedInvoiceTemplateNotes);
                return sortedInvoiceTemplateNotes;
            }
        }

        /// <summary>
        /// Gets the collection of InvoiceTemplateNoteAttachment entities related to this entity.
        /// </summary>
        public IEnumerable<InvoiceTemplateNoteAttachmentEntity> InvoiceTemplateNoteAttachments
        {
            get
            {
                // Attachments get no sort hook, so they keep the entity set's order.
                return this.DomainContext.GetEntitySet<InvoiceTemplateNoteAttachmentEntity>().Where((x) => x.InvoiceTemplateId == (System.Guid)this.Key).ToList();
            }
        }

        /// <summary>
        /// Calls RaiseParentCollectionChanged for all parent entities.
        /// </summary>
        /// <param name="context">The context that this entity is a part of.</param>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Uses the stored ids, not the navigation getters, so both parents can be notified
            // through the context passed in, whatever this entity's own context is.
            this.RaiseParentCollectionChanged(context, this._priceGroupId, typeof(JalneTia.PriceGroupEntity), "InvoiceTemplates");
            this.RaiseParentCollectionChanged(context, this._documentFormatId, typeof(JalneTia.DocumentFormatEntity), "InvoiceTemplates");
        }


        private void OnFormattedDescriptionChanged()
        {
            // Description always holds the plain-text conversion of the formatted text.
            this.Description = HtmlConverter.ConvertToPlainText(this.FormattedDescription);
        }

        private void OnTaxCalculationMethodIdChanged()
        {
            // Skipped while detached or copying, so loading or cloning can set the id without
            // changing any line; OnLoaded resolves the method object separately.
            if (this.DomainContext != null && !this.InCopyOperation)
            {
                // The TaxCalculationMethod setter writes the id back; when the lookup finds a
                // match the id is unchanged, so this handler does not run again. Example: id 2
                // finds method 2, and writing 2 back is a no-op.
                this.TaxCalculationMethod = this.CreateTaxCalculationMethod(this.TaxCalculationMethodId);

                // The no-tax method moves every line to no tax; any other method moves every line
                // to its default tax. Either path finishes with one CalcTotals.
                if(this.TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
                {
                    this.SetToNoTax();
                }
                else
                {
                    this.SetToDefaultTax();
                }

                // HasNoTax is computed from the id, so it needs an explicit notice.
                this.RaisePropertyChanged(nameof(this.HasNoTax));
            }
        }

        private void OnPriceGroupChanged()
        {
            // Only acts on an attached, non-copying template whose new group exists and that
            // already has lines; with no lines there are no prices to refresh and no alert
            // appears.
            if (this.DomainContext != null && !this.InCopyOperation && this.PriceGroup != null && this.InvoiceTemplateLines.Any())
            {
                // The alert names the new group through its Description before the prices are
                // refreshed.
                var message = $"{string.Format(AppStrings.PriceGroupChangeMessage, this.PriceGroup.Description)}";
                ServiceManager.UserInterfaceService.Alert(AppStrings.Information, message);

                RefreshPrices();
            }
        }
        private void OnInvoiceTemplateNameChanged()
        {
            this.RaisePropertyChanged(nameof(this.TemplateName));
        }

        private void OnSortInvoiceTemplateLines(IEnumerable<InvoiceTemplateLineEntity> invoiceLines, ref IEnumerable<InvoiceTemplateLineEntity> sortedInvoiceLines)
        {
            // OrderBy is stable, so lines with the same SortOrder keep their entity-set order.
            sortedInvoiceLines = invoiceLines.OrderBy(itl => itl.SortOrder);
        }

        private void OnSortInvoiceTemplateTaxTotals(IEnumerable<InvoiceTemplateTaxTotalEntity> invoiceTemplateTaxTotals, ref IEnumerable<InvoiceTemplateTaxTotalEntity> sortedInvoiceTemplateTaxTotals)
        {
            sortedInvoiceTemplateTaxTotals = invoiceTemplateTaxTotals.OrderBy(ittt => ittt.Description);
        }

        private void OnSortInvoiceTemplateNotes(IEnumerable<InvoiceTemplateNoteEntity> invoiceTemplateNotes, ref IEnumerable<InvoiceTemplateNoteEntity> sortedInvoiceTemplateNotes)
        {
            sortedInvoiceTemplateNotes = invoiceTemplateNotes.OrderBy(itvn => itvn.CreatedOn);
        }

        /// <summary>
        /// For databinding in converters.
        /// </summary>
        public string TemplateName
        {
            // Alias of InvoiceName for data binding; reads and writes go through InvoiceName,
            // including its notices.
            get { return this.InvoiceName; }
            set { this.InvoiceName = value; }
        }

        public bool HasNoTax
        {
            // True only for the no-tax method id, matching the test used in GetDefaultTaxRate and
            // OnTaxCalculationMethodIdChanged.
            get { return this.TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax; }
        }

        public TaxCalculationMethod TaxCalculationMethod
        {
            get { return _taxCalculationMethod; }
            set
            {
                // Compared by reference, so assigning the object already held does nothing.
                if (_taxCalculationMethod != value )
                {
                    _taxCalculationMethod = value;
                    // A null method stores id 0. Because this writes through the id setter,
                    // OnTaxCalculationMethodIdChanged can run from here too.
                    TaxCalculationMethodId = value?.Id ?? 0;
                    RaisePropertyChanged(nameof(TaxCalculationMethod));
                }
            }
        }

        public IEnumerable<TotalItem> TotalItems
        {
            get
            {
                // create the invoice totals the first time this field is accessed
                if (_totalItems == null)
                {
                    // The first read builds the list from whatever Discount, SubTotal, tax totals
                    // and Total are currently stored, without recalculating them.
                    this.UpdateTotalItems();
                }

                return _totalItems;
            }
        }

        public void CalcTaxTotals()
        {
            // Returns immediately while suspended; the code that resumes is expected to call
            // CalcTotals, which runs this again.
            if (_suspendCalcTotalCount != 0)
            {
                return;
            }

            // build a list of tax totals
            var newTaxTotals = new List<InvoiceTemplateTaxTotalEntity>();

            // add default tax rate line
            TaxRateEntity defaultTaxRate = this.GetDefaultTaxRate(null);
            InvoiceTemplateTaxTotalEntity defaultTaxTotal = this.CreateTaxTotal(defaultTaxRate.Description, defaultTaxRate.Rate);
            newTaxTotals.Add(defaultTaxTotal);

            // loop through each line item to recalculate its tax amount
            foreach (InvoiceTemplateLineEntity il in InvoiceTemplateLines)
            {
                // Lines with no tax rate description are left out of every tax total, though
                // CalcTotals still counts their Amount in SubTotal.
                if (!String.IsNullOrEmpty(il.TaxRateDescription))
                {
                    // Lines are grouped by description and rate together. Example: lines of 100
                    // and 50 both at "GST" 5 give one total with Amount 150, while a line at "GST"
                    // 7 adds a second total.
                    InvoiceTemplateTaxTotalEntity taxTotal = FindOrAddInvoiceTaxTotal(newTaxTotals, il.TaxRateDescription,
                        il.TaxRatePercentage);
                    taxTotal.Amount += il.Amount;
                }
            }

            foreach (InvoiceTemplateTaxTotalEntity itt in newTaxTotals)
            {
                // Each group's tax is worked out only after all line amounts have been added to
                // it.
                itt.Total = CalcTotalForTaxTotal(itt);
            }

            // delete tax total entities that don't exist in our new tax totals
            foreach (InvoiceTemplateTaxTotalEntity itt in this.InvoiceTemplateTaxTotals.Where(ittt => this.FindInvoiceTaxTotal(newTaxTotals, ittt.Description, ittt.Rate) == null).ToList())
            {
                // if this is not the default tax rate, just delete it
                if (itt != defaultTaxTotal)
                {
                    MellatraDomainContext.Default.InvoiceTemplateTaxTotals.Remove(itt);
                }
            }

            // loop through our new tax totals and update/add our tax total entities with these values
            foreach (InvoiceTemplateTaxTotalEntity itt in newTaxTotals)
            {
                // InvoiceTemplateTaxTotals has the static type IEnumerable, so this call picks the
                // overload that adds missing totals to the context. The list passed above picks
                // the in-memory overload instead.
                InvoiceTemplateTaxTotalEntity taxTotal = this.FindOrAddInvoiceTaxTotal(this.InvoiceTemplateTaxTotals, itt.Description, itt.Rate);
                taxTotal.Amount = itt.Amount;
                taxTotal.Total = itt.Total;
                // Amount and Total are copied onto the stored entity before its caption is
                // rebuilt.
                taxTotal.UpdateTotalCaption();
            }
            this.RaisePropertyChanged(nameof(this.InvoiceTemplateTaxTotals));
        }

        private decimal CalcTotalForTaxTotal(InvoiceTemplateTaxTotalEntity taxTotal)
        {
            decimal total = 0;

            // There are two modes. With CalcaulteTaxOnLineItems set, the group's tax is the sum of
            // Tax on the lines matching both its description and rate. Otherwise TaxHelper
            // computes it once from the group's summed Amount, its rate and this template's method
            // id.
            if (AppContext.Current.SystemOptions.CalcaulteTaxOnLineItems)
            {
                foreach (InvoiceTemplateLineEntity il in this.InvoiceTemplateLines)
                {
                    if (il.TaxRateDescription == taxTotal.Description && il.TaxRatePercentage == taxTotal.Rate)
                    {
                        total += il.Tax;
                    }
                }
            }
            else
            {
                total = TaxHelper.CalculateTax(taxTotal.Amount, taxTotal.Rate, this.TaxCalculationMethodId);
            }

            return total;
        }

        /// <summary>
        /// This overload only adds to the working list; the new entity is not put in any context.
        /// </summary>
        private InvoiceTemplateTaxTotalEntity FindOrAddInvoiceTaxTotal(List<InvoiceTemplateTaxTotalEntity> taxTotals, String taxDescription, Decimal taxRatePercentage)
        {
            InvoiceTemplateTaxTotalEntity itt = this.FindInvoiceTaxTotal(taxTotals, taxDescription, taxRatePercentage);

            if (itt == null)
            {
                itt = this.CreateTaxTotal(taxDescription, taxRatePercentage);
                taxTotals.Add(itt);
            }
            return itt;
        }

        private InvoiceTemplateTaxTotalEntity FindOrAddInvoiceTaxTotal(IEnumerable<InvoiceTemplateTaxTotalEntity> taxTotals, String taxDescription, Decimal taxRatePercentage)
        {
            InvoiceTemplateTaxTotalEntity itt = this.FindInvoiceTaxTotal(taxTotals, taxDescription, taxRatePercentage);

            if (itt == null)
            {
                itt = this.CreateTaxTotal(taxDescription, taxRatePercentage);

                // This overload adds the new total to the default context and links it to this
                // template, so later queries of InvoiceTemplateTaxTotals return it.
                MellatraDomainContext.Default.InvoiceTemplateTaxTotals.Add(itt);
                itt.InvoiceTemplate = this; // establish relationship
            }

            return itt;
        }

        private InvoiceTemplateTaxTotalEntity CreateTaxTotal(String taxDescription, Decimal taxRatePercentage)
        {
            // Each call creates a distinct entity with a new Guid; a match is found only by
            // description and rate, never by Id.
            return new InvoiceTemplateTaxTotalEntity
            {
                Id = Guid.NewGuid(),
                Description = taxDescription,
                Rate = taxRatePercentage
            };
        }

        private InvoiceTemplateTaxTotalEntity FindInvoiceTaxTotal(IEnumerable<InvoiceTemplateTaxTotalEntity> taxTotals, String taxDescription, Decimal taxRatePercentage)
        {
            // Matches need both fields equal. Decimal equality ignores scale, so rates of 5.0 and
            // 5.00 count as the same; descriptions are compared case-sensitively.
            return taxTotals.FirstOrDefault(tt => tt.Description == taxDescription && tt.Rate == taxRatePercentage);
        }

        private void SetToNoTax()
        {
            // The suspension makes any CalcTotals call during the per-line changes return early.
            // The finally block restores the counter and recalculates once, even if a line throws.
            this.SuspendCalcTotals();
            try
            {
                foreach (InvoiceTemplateLineEntity item in InvoiceTemplateLines)
                {
                    item.SetToNoTax();
                }
            }
            finally
            {
                this.ResumeCalcTotals();
                this.CalcTotals();
            }
        }

        private void SetToDefaultTax()
        {
            // Same suspend, loop, resume and recalculate pattern as SetToNoTax, but each line is
            // moved to its default tax.
            this.SuspendCalcTotals();
            try
            {
                foreach (InvoiceTemplateLineEntity item in InvoiceTemplateLines)
                {
                    item.SetToDefaultTax();
                }
            }
            finally
            {
                this.ResumeCalcTotals();
                this.CalcTotals();
            }
        }

        public void CalcTotals()
        {
            // The same suspend check as CalcTaxTotals, so no header totals are recomputed until
            // the counter returns to zero.
            if (_suspendCalcTotalCount != 0)
            {
                return;
            }

            // Tax totals must be rebuilt first, because Tax below is their sum.
            CalcTaxTotals();

            this.SubTotal = InvoiceTemplateLines.Sum(itl => itl.Amount); // sub total
            this.Discount = InvoiceTemplateLines.Sum(il => il.DiscountAmount);
            this.Tax = InvoiceTemplateTaxTotals.Sum(tt => tt.Total); // total tax

            // With tax-inclusive pricing, tax is already part of the line amounts. Example:
            // SubTotal 110 and Tax 10 give a Total of 110 inclusive, but 120 under any other
            // method.
            if (TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive)
            {
                Total = SubTotal;
            }
            else
            {
                Total = this.SubTotal + this.Tax; // total
            }

            //always update totals Items
            this.UpdateTotalItems();
        }

        public void RefreshPrices()
        {
            // Line prices are refreshed under suspension, then the totals are recalculated once in
            // finally.
            this.SuspendCalcTotals();
            try
            {
                foreach (InvoiceTemplateLineEntity il in InvoiceTemplateLines)
                {
                    il.RefreshUnitPrice();
                }
            }
            finally
            {
                this.ResumeCalcTotals();
                this.CalcTotals();
            }
        }

        public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferedTaxRate = null)
        {
            // In no-tax mode the preferred rate is ignored and the no-tax default is returned.
            // Otherwise the preferred rate wins, falling back to the system default.
            if(TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
            {
                return AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            }
            else
            {
                return preferedTaxRate ?? AppContext.Current.SystemOptions.DefaultTaxRate;
            }
        }

        public void SuspendCalcTotals()
        {
            // Suspensions nest, so each SuspendCalcTotals call needs a matching ResumeCalcTotals
            // before totals compute again.
            _suspendCalcTotalCount++;
        }

        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount--;
        }

        public void UpdateTotalItems()
        {
            if (_totalItems == null)
            {
                // A new empty list has Count 0, so the count check below forces a full rebuild on
                // first use.
                _totalItems = new List<TotalItem>();
            }

            //create totals item list and populate totalItems with values that are always included in the calculation
            var newTotalItems = new List<TotalItem>()
            {
                new TotalItem(AppStrings.Discount, this.Discount),
                new TotalItem(AppStrings.Subtotal, this.SubTotal)
            };

            foreach (var taxTotal in this.InvoiceTemplateTaxTotals)
            {
                // Zero-rate tax totals get no display row, although CalcTaxTotals still keeps them
                // as entities.
                if (!taxTotal.IsZeroRate)
                {
                    newTotalItems.Add(new TotalItem(taxTotal.TotalCaption, taxTotal.Total));
                }
            }

            newTotalItems.Add(new TotalItem(AppStrings.Total, this.Total));

            //determine if we already have a list of matching items
            //if not, fully recreate them
            var recreateTotalItemList = _totalItems.Count != newTotalItems.Count;

            if (!recreateTotalItemList)
            {
                //compare captions to find if they have the same layout/design
                for (int i = 0; i < _totalItems.Count; i++)
                {
                    if (_totalItems[i].Caption != newTotalItems[i].Caption)
                    {
                        recreateTotalItemList = true;
                        break;
                    }
                }
            }

            if (recreateTotalItemList)
            {
                // Only a full rebuild replaces the list and raises the TotalItems change notice.
                _totalItems = newTotalItems;
                this.RaisePropertyChanged(nameof(TotalItems));
            }
            else //simply update values
            {
                for (int i = 0; i < _totalItems.Count; i++)
                {
                    // When the layout matches, only Amount is copied by position, so the existing
                    // TotalItem objects are kept.
                    _totalItems[i].Amount = newTotalItems[i].Amount;
                }
            }
        }

        /// <summary>
        ///  Called after entity records are Loaded.
        /// </summary>
        /// <param name="context">The context that this entity is a part of.</param>
        protected override void OnLoaded(DomainContext context)
        {
            // Rebuilds the method object from the loaded id; when the id is found, the setter's
            // write-back stores the same id and triggers no line changes.
            this.TaxCalculationMethod = CreateTaxCalculationMethod(this.TaxCalculationMethodId);
            this.RaisePropertyChanged("InvoiceTemplateLines");
            this.RaisePropertyChanged("InvoiceTemplateTaxTotals");
        }

        protected override void OnReverted(DomainContext context)
        {
            // Totals rows are rebuilt only for entities that are not newly added.
            if (this.EntityState != EntityState.Added)
            {
                this.UpdateTotalItems();
            }
        }

        private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
        {
            // An id not found in TaxCalculationMethod.All gives null, and the property setter then
            // stores id 0.
            return TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
        }

        #endregion Property Methods
    }
}
