/*
 * Holds one company's system-wide settings as a change-tracked entity. It covers numbering
 * prefixes and next sequences for invoices, estimates, jobs, purchase orders and service reports,
 * along with document print flags, tax and accounting defaults, reminder and messaging switches,
 * and links to related entities by key. Every persistent setter returns early on an equal value;
 * otherwise it raises PropertyChanging, stores the field and raises PropertyChanged, so listeners
 * see the before and after states in that order. Foreign-key setters also look up the old and new
 * related entities in the shared DomainContext and notify their SystemOptions collections, and the
 * navigation properties read and write those same key fields. A nested metadata class supplies
 * validation and display attributes, and a few methods consult LanguageHelper, feature toggles and
 * the application context to decide whether features are available.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace JalneTia
{
    /// <summary>
    /// Points the entity at the nested SystemOptionEntityMetadata class, which carries
    /// ValueRequired, Length and Description attributes for a subset of the string settings. The
    /// properties of this class themselves carry only the Json and DataMember serialization
    /// attributes.
    /// </summary>
    [Metadata(typeof(SystemOptionEntity.SystemOptionEntityMetadata))]
    public class SystemOptionEntity : Entity
    {
        /// <summary>
        /// The key is the integer Id boxed as object. Related entities are found by FindEntityByKey
        /// with a type and a key value. The navigation setters in this class unbox related Key
        /// values with a direct cast, which succeeds only when the boxed type matches exactly.
        /// </summary>
        public override object Key { get { return Id; } }

        #region Persistent Properties

        
        /// <summary>
        /// Foreign key to SystemCurrencyEntity. Zero is the no-currency value: the SystemCurrency
        /// getter returns null for it, and assigning null to SystemCurrency writes zero back here
        /// through the setter.
        /// </summary>
        private int _systemCurrencyId;
        /// <summary>
        /// The currency used in the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int SystemCurrencyId
        {
            get { return _systemCurrencyId; }
            set
            {
                // An equal id returns before any lookup or event. Writing the current currency
                // again therefore costs nothing and notifies nobody, not even the related currency
                // entity.
                if (_systemCurrencyId == value)
                    return;

                // Both lookups happen before the field changes, because the old currency can only
                // be found while _systemCurrencyId still holds the previous key. Without a
                // DomainContext both results stay null, and only this entity's own two properties
                // are notified.
                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SystemCurrencyEntity), _systemCurrencyId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SystemCurrencyEntity), value);

                // The navigation name SystemCurrency is announced together with the id because its
                // getter is computed from this id. Handlers of these changing events still read
                // the old id and the old currency.
                RaisePropertyChanging("SystemCurrencyId");
                RaisePropertyChanging("SystemCurrency");
                // The currency being left is warned that its SystemOptions collection is about to
                // lose this entity, so its listeners can capture the old membership first.
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                // The currency being joined is warned as well. Example: moving from id 3 to id 5
                // sends one changing and one changed notification to entity 3 and to entity 5, in
                // that order, around the single assignment.
                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                // The field is written only after every PropertyChanging has gone out, so no
                // listener sees a half-changed state during the changing phase.
                _systemCurrencyId = value;
                // Changed events follow the same order as the changing events: own id, own
                // navigation property, old parent collection, new parent collection.
                RaisePropertyChanged("SystemCurrencyId");
                RaisePropertyChanged("SystemCurrency");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        /// <summary>
        /// Backs the key returned by Key. The setter lets the value change only while this entity
        /// is not attached to a DomainContext.
        /// </summary>
        private int _id;
        /// <summary>
        /// Unique Id
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int Id
        {
            get { return _id; }
            set
            {
                // An equal value returns before the context check. Assigning the current Id to an
                // attached entity therefore neither throws nor raises events.
                if (_id == value)
                    return;

                // Once the entity is attached, any different value throws with the
                // KeyPropertyChangeError message. _id keeps its old value because the throw comes
                // before PropertyChanging and before the assignment.
                if (this.DomainContext != null)
                    throw new Exception(KeyPropertyChangeError);

            
            // A detached entity changes its key with the same changing, assign, changed sequence
            // as the other plain settings.
            RaisePropertyChanging("Id");
            _id = value;
            RaisePropertyChanged("Id");
            }
        }

        
        /// <summary>
        /// Text token with no parsing here. Ordinal string equality decides whether it changed, so
        /// null and an empty string count as different values, and moving between them raises both
        /// events.
        /// </summary>
        private string _version;
        /// <summary>
        /// Concurrency Version
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string Version
        {
            get { return _version; }
            set
            {
                if (_version == value)
                    return;

            
            RaisePropertyChanging("Version");
            _version = value;
            RaisePropertyChanged("Version");
            }
        }

        
        /// <summary>
        /// A plain Guid with no related-entity lookup, unlike the foreign-key ids in this class, so
        /// changing it notifies only this entity. Guid.Empty is stored like any other value and
        /// gets no special handling in this class.
        /// </summary>
        private Guid _companyId;
        /// <summary>
        /// The company Id associated with the request
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public Guid CompanyId
        {
            get { return _companyId; }
            set
            {
                if (_companyId == value)
                    return;

            
            RaisePropertyChanging("CompanyId");
            _companyId = value;
            RaisePropertyChanged("CompanyId");
            }
        }

        
        /// <summary>
        /// Bool settings flip only between true and false. Writing the value already held returns
        /// at the guard, so rewriting every option with unchanged values raises no events at all.
        /// </summary>
        private bool _calcaulteTaxOnLineItems;
        /// <summary>
        /// When true tax will be calculated on an invoice at the line item level otherwise tax will be calculated on an aggregated total
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool CalcaulteTaxOnLineItems
        {
            get { return _calcaulteTaxOnLineItems; }
            set
            {
                if (_calcaulteTaxOnLineItems == value)
                    return;

            
            RaisePropertyChanging("CalcaulteTaxOnLineItems");
            _calcaulteTaxOnLineItems = value;
            RaisePropertyChanged("CalcaulteTaxOnLineItems");
            }
        }

        
        /// <summary>
        /// Independent of UseTaxExemptSuppliers; either flag can be on while the other is off, and
        /// setting one never touches the other.
        /// </summary>
        private bool _useTaxExemptCustomers;
        /// <summary>
        /// When true System Tax 2 will be not be applied to invoices where the customer has TaxExempt = true
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool UseTaxExemptCustomers
        {
            get { return _useTaxExemptCustomers; }
            set
            {
                if (_useTaxExemptCustomers == value)
                    return;

            
            RaisePropertyChanging("UseTaxExemptCustomers");
            _useTaxExemptCustomers = value;
            RaisePropertyChanged("UseTaxExemptCustomers");
            }
        }

        
        private bool _useTaxExemptSuppliers;
        /// <summary>
        /// When true Tax 2 will be not be applied to purchase orders where the supplier has TaxExempt = true
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool UseTaxExemptSuppliers
        {
            get { return _useTaxExemptSuppliers; }
            set
            {
                if (_useTaxExemptSuppliers == value)
                    return;

            
            RaisePropertyChanging("UseTaxExemptSuppliers");
            _useTaxExemptSuppliers = value;
            RaisePropertyChanged("UseTaxExemptSuppliers");
            }
        }

        
        /// <summary>
        /// Any int is accepted, including zero and negative counts; this setter makes no range
        /// check.
        /// </summary>
        private int _estimateDefaultExpiryDays;
        /// <summary>
        /// Number of days after an estimate is created before the estimate expires (in the system)
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int EstimateDefaultExpiryDays
        {
            get { return _estimateDefaultExpiryDays; }
            set
            {
                if (_estimateDefaultExpiryDays == value)
                    return;

            
            RaisePropertyChanging("EstimateDefaultExpiryDays");
            _estimateDefaultExpiryDays = value;
            RaisePropertyChanged("EstimateDefaultExpiryDays");
            }
        }

        
        /// <summary>
        /// Ordinal comparison means a change in letter case alone, such as north to North, counts
        /// as a new value and raises both events. The metadata class marks this ValueRequired with
        /// Length(100), but the setter itself stores null or text of any length.
        /// </summary>
        private string _companyName;
        /// <summary>
        /// A registered company name in the system.  Note this might not be the company name to show on the invoices.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                if (_companyName == value)
                    return;

            
            RaisePropertyChanging("CompanyName");
            _companyName = value;
            RaisePropertyChanged("CompanyName");
            }
        }

        
        /// <summary>
        /// Has Length(50) in the metadata class but no ValueRequired, so it may stay empty.
        /// </summary>
        private string _companyNumber;
        /// <summary>
        /// A generic field for anything like a taxation number, vat number, company number etc.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string CompanyNumber
        {
            get { return _companyNumber; }
            set
            {
                if (_companyNumber == value)
                    return;

            
            RaisePropertyChanging("CompanyNumber");
            _companyNumber = value;
            RaisePropertyChanged("CompanyNumber");
            }
        }

        
        /// <summary>
        /// Has no counterpart in the metadata class, so no required or length attribute is attached
        /// to it.
        /// </summary>
        private string _companyLicenceNumber;
        /// <summary>
        /// The license number for your company. 
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string CompanyLicenceNumber
        {
            get { return _companyLicenceNumber; }
            set
            {
                if (_companyLicenceNumber == value)
                    return;

            
            RaisePropertyChanging("CompanyLicenceNumber");
            _companyLicenceNumber = value;
            RaisePropertyChanged("CompanyLicenceNumber");
            }
        }

        
        /// <summary>
        /// Stored as one string, so a multi-line address keeps its line breaks inside the value. It
        /// has no counterpart in the metadata class.
        /// </summary>
        private string _companyDeliveryAddress;
        /// <summary>
        /// If an alternative delivery address is needed for goods and services to be sent to, this delivery address should be listed on the invoice
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string CompanyDeliveryAddress
        {
            get { return _companyDeliveryAddress; }
            set
            {
                if (_companyDeliveryAddress == value)
                    return;

            
            RaisePropertyChanging("CompanyDeliveryAddress");
            _companyDeliveryAddress = value;
            RaisePropertyChanged("CompanyDeliveryAddress");
            }
        }

        
        /// <summary>
        /// Like EstimateDefaultExpiryDays, any int is stored; nothing here keeps the count
        /// positive.
        /// </summary>
        private int _invoiceDefaultDueDateDays;
        /// <summary>
        /// The default number of days from when an invoice is created to when it becomes due
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int InvoiceDefaultDueDateDays
        {
            get { return _invoiceDefaultDueDateDays; }
            set
            {
                if (_invoiceDefaultDueDateDays == value)
                    return;

            
            RaisePropertyChanging("InvoiceDefaultDueDateDays");
            _invoiceDefaultDueDateDays = value;
            RaisePropertyChanged("InvoiceDefaultDueDateDays");
            }
        }

        
        /// <summary>
        /// Raw int with no enum wrapper or range check in this class; any number is stored as
        /// given.
        /// </summary>
        private int _invoiceLogoPosition;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int InvoiceLogoPosition
        {
            get { return _invoiceLogoPosition; }
            set
            {
                if (_invoiceLogoPosition == value)
                    return;

            
            RaisePropertyChanging("InvoiceLogoPosition");
            _invoiceLogoPosition = value;
            RaisePropertyChanged("InvoiceLogoPosition");
            }
        }

        
        /// <summary>
        /// Free text with no metadata entry, unlike the invoice prefix and next sequence, which do
        /// have one.
        /// </summary>
        private string _invoiceContactDetails;
        /// <summary>
        /// If contact details need to be printed on the invoice, list them here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string InvoiceContactDetails
        {
            get { return _invoiceContactDetails; }
            set
            {
                if (_invoiceContactDetails == value)
                    return;

            
            RaisePropertyChanging("InvoiceContactDetails");
            _invoiceContactDetails = value;
            RaisePropertyChanged("InvoiceContactDetails");
            }
        }

        
        private string _invoiceTitle;
        /// <summary>
        /// The Title that displays at the top of the invoice
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string InvoiceTitle
        {
            get { return _invoiceTitle; }
            set
            {
                if (_invoiceTitle == value)
                    return;

            
            RaisePropertyChanging("InvoiceTitle");
            _invoiceTitle = value;
            RaisePropertyChanged("InvoiceTitle");
            }
        }

        
        private string _draftInvoiceTitle;
        /// <summary>
        /// The Title that displays in the top left of a newly created invoice
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DraftInvoiceTitle
        {
            get { return _draftInvoiceTitle; }
            set
            {
                if (_draftInvoiceTitle == value)
                    return;

            
            RaisePropertyChanging("DraftInvoiceTitle");
            _draftInvoiceTitle = value;
            RaisePropertyChanged("DraftInvoiceTitle");
            }
        }

        
        /// <summary>
        /// Has Length(10) in the metadata class but no ValueRequired, so the prefix may be empty
        /// while InvoiceNextSequence is required.
        /// </summary>
        private string _invoicePrefix;
        /// <summary>
        /// A prefix that is shown before a numberical value in an invoice number (i.e. Inv-100)
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string InvoicePrefix
        {
            get { return _invoicePrefix; }
            set
            {
                if (_invoicePrefix == value)
                    return;

            
            RaisePropertyChanging("InvoicePrefix");
            _invoicePrefix = value;
            RaisePropertyChanged("InvoicePrefix");
            }
        }

        
        /// <summary>
        /// Kept as text rather than a number, so a value such as 0042 keeps its leading zeros, and
        /// nothing here parses or increments it. The metadata class marks it ValueRequired with
        /// Length(10).
        /// </summary>
        private string _invoiceNextSequence;
        /// <summary>
        /// The numerical value of the next invoice number to be assigned by the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string InvoiceNextSequence
        {
            get { return _invoiceNextSequence; }
            set
            {
                if (_invoiceNextSequence == value)
                    return;

            
            RaisePropertyChanging("InvoiceNextSequence");
            _invoiceNextSequence = value;
            RaisePropertyChanged("InvoiceNextSequence");
            }
        }

        
        /// <summary>
        /// Footer text has no metadata entry, so no length attribute applies to it.
        /// </summary>
        private string _invoiceFooter;
        /// <summary>
        /// Any footer that needs to be shown on an invoice.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string InvoiceFooter
        {
            get { return _invoiceFooter; }
            set
            {
                if (_invoiceFooter == value)
                    return;

            
            RaisePropertyChanging("InvoiceFooter");
            _invoiceFooter = value;
            RaisePropertyChanged("InvoiceFooter");
            }
        }

        
        private bool _invoicePrintQuantityAndUnitPrice;
        /// <summary>
        /// A value indicating whether the quantity and unit price columns are displayed on an invoice
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool InvoicePrintQuantityAndUnitPrice
        {
            get { return _invoicePrintQuantityAndUnitPrice; }
            set
            {
                if (_invoicePrintQuantityAndUnitPrice == value)
                    return;

            
            RaisePropertyChanging("InvoicePrintQuantityAndUnitPrice");
            _invoicePrintQuantityAndUnitPrice = value;
            RaisePropertyChanged("InvoicePrintQuantityAndUnitPrice");
            }
        }

        
        private bool _invoicePrintDescription;
        /// <summary>
        /// A value indicating whether the description column is displayed on an invoice
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool InvoicePrintDescription
        {
            get { return _invoicePrintDescription; }
            set
            {
                if (_invoicePrintDescription == value)
                    return;

            
            RaisePropertyChanging("InvoicePrintDescription");
            _invoicePrintDescription = value;
            RaisePropertyChanged("InvoicePrintDescription");
            }
        }

        
        private bool _invoicePrintPaymentAdvice;
        /// <summary>
        /// A value indicating whether the payment advice is displayed on an invoice
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool InvoicePrintPaymentAdvice
        {
            get { return _invoicePrintPaymentAdvice; }
            set
            {
                if (_invoicePrintPaymentAdvice == value)
                    return;

            
            RaisePropertyChanging("InvoicePrintPaymentAdvice");
            _invoicePrintPaymentAdvice = value;
            RaisePropertyChanged("InvoicePrintPaymentAdvice");
            }
        }

        
        private bool _useScheduleItemsToInvoiceTime;
        /// <summary>
        /// If true schedule items will be listed on the invoice otherwise timesheets will be listed
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool UseScheduleItemsToInvoiceTime
        {
            get { return _useScheduleItemsToInvoiceTime; }
            set
            {
                if (_useScheduleItemsToInvoiceTime == value)
                    return;

            
            RaisePropertyChanging("UseScheduleItemsToInvoiceTime");
            _useScheduleItemsToInvoiceTime = value;
            RaisePropertyChanged("UseScheduleItemsToInvoiceTime");
            }
        }

        
        private bool _useTimesheetNotesOnInvoiceLines;
        /// <summary>
        /// If true the notes field from a timesheet will be listed on the invoice with the relevant timesheet
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool UseTimesheetNotesOnInvoiceLines
        {
            get { return _useTimesheetNotesOnInvoiceLines; }
            set
            {
                if (_useTimesheetNotesOnInvoiceLines == value)
                    return;

            
            RaisePropertyChanging("UseTimesheetNotesOnInvoiceLines");
            _useTimesheetNotesOnInvoiceLines = value;
            RaisePropertyChanged("UseTimesheetNotesOnInvoiceLines");
            }
        }

        
        private string _estimateTitle;
        /// <summary>
        /// The Title that displays at the top of the estimate
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string EstimateTitle
        {
            get { return _estimateTitle; }
            set
            {
                if (_estimateTitle == value)
                    return;

            
            RaisePropertyChanging("EstimateTitle");
            _estimateTitle = value;
            RaisePropertyChanged("EstimateTitle");
            }
        }

        
        private string _draftEstimateTitle;
        /// <summary>
        /// The Title that displays in the top left of a newly created estimate
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DraftEstimateTitle
        {
            get { return _draftEstimateTitle; }
            set
            {
                if (_draftEstimateTitle == value)
                    return;

            
            RaisePropertyChanging("DraftEstimateTitle");
            _draftEstimateTitle = value;
            RaisePropertyChanged("DraftEstimateTitle");
            }
        }

        
        /// <summary>
        /// Same metadata rules as InvoicePrefix: Length(10) and not required.
        /// </summary>
        private string _estimatePrefix;
        /// <summary>
        /// A prefix that is shown before a numberical value in an estimate number (i.e. Est-100)
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string EstimatePrefix
        {
            get { return _estimatePrefix; }
            set
            {
                if (_estimatePrefix == value)
                    return;

            
            RaisePropertyChanging("EstimatePrefix");
            _estimatePrefix = value;
            RaisePropertyChanged("EstimatePrefix");
            }
        }

        
        /// <summary>
        /// Same rules as InvoiceNextSequence: stored as text, ValueRequired with Length(10) in the
        /// metadata class, and never parsed or advanced here.
        /// </summary>
        private string _estimateNextSequence;
        /// <summary>
        /// The numerical value of the next estimate number to be assigned by the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string EstimateNextSequence
        {
            get { return _estimateNextSequence; }
            set
            {
                if (_estimateNextSequence == value)
                    return;

            
            RaisePropertyChanging("EstimateNextSequence");
            _estimateNextSequence = value;
            RaisePropertyChanged("EstimateNextSequence");
            }
        }

        
        private string _estimateFooter;
        /// <summary>
        /// Any footer that needs to be shown on an estimate.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string EstimateFooter
        {
            get { return _estimateFooter; }
            set
            {
                if (_estimateFooter == value)
                    return;

            
            RaisePropertyChanging("EstimateFooter");
            _estimateFooter = value;
            RaisePropertyChanged("EstimateFooter");
            }
        }

        
        private bool _estimatePrintQuantityAndUnitPrice;
        /// <summary>
        /// A value indicating whether the quantity and unit price columns are displayed on an estimate
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool EstimatePrintQuantityAndUnitPrice
        {
            get { return _estimatePrintQuantityAndUnitPrice; }
            set
            {
                if (_estimatePrintQuantityAndUnitPrice == value)
                    return;

            
            RaisePropertyChanging("EstimatePrintQuantityAndUnitPrice");
            _estimatePrintQuantityAndUnitPrice = value;
            RaisePropertyChanged("EstimatePrintQuantityAndUnitPrice");
            }
        }

        
        private bool _estimatePrintDescription;
        /// <summary>
        /// A value indicating whether the description column is displayed on an estimate
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool EstimatePrintDescription
        {
            get { return _estimatePrintDescription; }
            set
            {
                if (_estimatePrintDescription == value)
                    return;

            
            RaisePropertyChanging("EstimatePrintDescription");
            _estimatePrintDescription = value;
            RaisePropertyChanged("EstimatePrintDescription");
            }
        }

        
        /// <summary>
        /// Only estimates have a groups flag; invoices have no matching setting in this class.
        /// </summary>
        private bool _estimatePrintGroups;
        /// <summary>
        /// A value indicating whether groups are printed on quotes
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool EstimatePrintGroups
        {
            get { return _estimatePrintGroups; }
            set
            {
                if (_estimatePrintGroups == value)
                    return;

            
            RaisePropertyChanging("EstimatePrintGroups");
            _estimatePrintGroups = value;
            RaisePropertyChanged("EstimatePrintGroups");
            }
        }

        
        /// <summary>
        /// Purchase-order numbering has no metadata entries, unlike the invoice, estimate, job and
        /// service report numbering. Neither this prefix nor PurchaseOrderNextSequence carries a
        /// required or length attribute.
        /// </summary>
        private string _purchaseOrderPrefix;
        /// <summary>
        /// A prefix that is shown before a numberical value in an purchase order number (i.e. Po-100)
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string PurchaseOrderPrefix
        {
            get { return _purchaseOrderPrefix; }
            set
            {
                if (_purchaseOrderPrefix == value)
                    return;

            
            RaisePropertyChanging("PurchaseOrderPrefix");
            _purchaseOrderPrefix = value;
            RaisePropertyChanged("PurchaseOrderPrefix");
            }
        }

        
        /// <summary>
        /// Text like the other sequences; nothing in this class parses or advances it.
        /// </summary>
        private string _purchaseOrderNextSequence;
        /// <summary>
        /// The numerical value of the next purchase order number to be assigned by the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string PurchaseOrderNextSequence
        {
            get { return _purchaseOrderNextSequence; }
            set
            {
                if (_purchaseOrderNextSequence == value)
                    return;

            
            RaisePropertyChanging("PurchaseOrderNextSequence");
            _purchaseOrderNextSequence = value;
            RaisePropertyChanged("PurchaseOrderNextSequence");
            }
        }

        
        /// <summary>
        /// Has Length(10) in the metadata class without ValueRequired, like the other prefixes.
        /// </summary>
        private string _jobPrefix;
        /// <summary>
        /// A prefix that is shown before a numberical value in an job number (i.e. Job-100)
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobPrefix
        {
            get { return _jobPrefix; }
            set
            {
                if (_jobPrefix == value)
                    return;

            
            RaisePropertyChanging("JobPrefix");
            _jobPrefix = value;
            RaisePropertyChanged("JobPrefix");
            }
        }

        
        /// <summary>
        /// The metadata class marks this ValueRequired with Length(10), so unlike the prefix it may
        /// not be left empty.
        /// </summary>
        private string _jobNextSequence;
        /// <summary>
        /// The numerical value of the next job number to be assigned by the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobNextSequence
        {
            get { return _jobNextSequence; }
            set
            {
                if (_jobNextSequence == value)
                    return;

            
            RaisePropertyChanging("JobNextSequence");
            _jobNextSequence = value;
            RaisePropertyChanged("JobNextSequence");
            }
        }

        
        /// <summary>
        /// False, the default for a new instance, selects the A4 layout described above.
        /// </summary>
        private bool _useLetterPaperSize;
        /// <summary>
        /// If true the printable document layout will be as per a standard American letter paper size and margin.  Otherwise, as per a standard a4 paper size and margin.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool UseLetterPaperSize
        {
            get { return _useLetterPaperSize; }
            set
            {
                if (_useLetterPaperSize == value)
                    return;

            
            RaisePropertyChanging("UseLetterPaperSize");
            _useLetterPaperSize = value;
            RaisePropertyChanged("UseLetterPaperSize");
            }
        }

        
        private bool _useDurationForTimesheets;
        /// <summary>
        /// If true the timesheet end time field is displayed as a duration (hour:minutes) field rather than the datetime picker.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool UseDurationForTimesheets
        {
            get { return _useDurationForTimesheets; }
            set
            {
                if (_useDurationForTimesheets == value)
                    return;

            
            RaisePropertyChanging("UseDurationForTimesheets");
            _useDurationForTimesheets = value;
            RaisePropertyChanged("UseDurationForTimesheets");
            }
        }

        /// <summary>
        /// A typed view over the integer EmailMode. Reading casts the stored int to EmailModeType
        /// and writing casts it back, so a write raises notifications under EmailMode, never under
        /// this name. Any int casts without error, so a stored number with no named member reads
        /// back as an unnamed enum value. This property carries no serialization attributes; the
        /// value travels through EmailMode.
        /// </summary>
        public EmailModeType EmailModeEnum
        {
            get { return (EmailModeType)EmailMode; }
            set { EmailMode = (int)value; }
        }

        
        /// <summary>
        /// The setter does not enforce the 0 to 6 range; 7 or -1 would be stored as given.
        /// </summary>
        private int _timesheetWeekStart;
        /// <summary>
        /// The first day of the week for timesheets.  0 is Sunday, 1 is Monday ... 6 is Saturday
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int TimesheetWeekStart
        {
            get { return _timesheetWeekStart; }
            set
            {
                if (_timesheetWeekStart == value)
                    return;

            
            RaisePropertyChanging("TimesheetWeekStart");
            _timesheetWeekStart = value;
            RaisePropertyChanged("TimesheetWeekStart");
            }
        }

        
        /// <summary>
        /// The field is declared Double and the property double, which are the same type. Equality
        /// uses ==, so assigning NaN when NaN is already stored raises events every time, because
        /// NaN never equals itself.
        /// </summary>
        private Double _workingDayStart;
        /// <summary>
        /// The default time that a scheduleItem will be scheduled
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public double WorkingDayStart
        {
            get { return _workingDayStart; }
            set
            {
                if (_workingDayStart == value)
                    return;

            
            RaisePropertyChanging("WorkingDayStart");
            _workingDayStart = value;
            RaisePropertyChanged("WorkingDayStart");
            }
        }

        
        /// <summary>
        /// Stored independently of WorkingDayStart; nothing here requires the end to be after the
        /// start.
        /// </summary>
        private Double _workingDayEnd;
        /// <summary>
        /// The default end time that a scheduleItem will be scheduled until
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public double WorkingDayEnd
        {
            get { return _workingDayEnd; }
            set
            {
                if (_workingDayEnd == value)
                    return;

            
            RaisePropertyChanging("WorkingDayEnd");
            _workingDayEnd = value;
            RaisePropertyChanged("WorkingDayEnd");
            }
        }

        
        /// <summary>
        /// Foreign key to SystemTimeZoneEntity, handled like SystemCurrencyId. Zero means no time
        /// zone and makes SystemTimeZone return null.
        /// </summary>
        private int _systemTimeZoneId;
        /// <summary>
        /// System timezone used by the MS SQL Server
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int SystemTimeZoneId
        {
            get { return _systemTimeZoneId; }
            set
            {
                if (_systemTimeZoneId == value)
                    return;

                // Looked up before the assignment so the previous time zone is still reachable by
                // its old key. Both results stay null while the entity is detached.
                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SystemTimeZoneEntity), _systemTimeZoneId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SystemTimeZoneEntity), value);

                // Changing events go first to this entity's id and SystemTimeZone, then to the
                // SystemOptions collection of the old time zone and then of the new one.
                RaisePropertyChanging("SystemTimeZoneId");
                RaisePropertyChanging("SystemTimeZone");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                // The assignment sits between the two notification phases, as in every relational
                // setter in this class.
                _systemTimeZoneId = value;
                RaisePropertyChanged("SystemTimeZoneId");
                RaisePropertyChanged("SystemTimeZone");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        /// <summary>
        /// Foreign key to PriceGroupEntity. Guid.Empty means no price group and makes
        /// DefaultPriceGroup return null.
        /// </summary>
        private Guid _defaultPriceGroupId;
        /// <summary>
        /// The default price group for a new customer entity in the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public Guid DefaultPriceGroupId
        {
            get { return _defaultPriceGroupId; }
            set
            {
                if (_defaultPriceGroupId == value)
                    return;

                // When moving from or to no price group, Guid.Empty is passed to the lookup like
                // any other key. Only a non-null result receives a SystemOptions notification.
                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), _defaultPriceGroupId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), value);

                RaisePropertyChanging("DefaultPriceGroupId");
                RaisePropertyChanging("DefaultPriceGroup");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                _defaultPriceGroupId = value;
                RaisePropertyChanged("DefaultPriceGroupId");
                RaisePropertyChanged("DefaultPriceGroup");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        /// <summary>
        /// Foreign key to DocumentFormatEntity, with Guid.Empty as the no-format value that makes
        /// DefaultDocumentFormat return null.
        /// </summary>
        private Guid _defaultDocumentFormatId;
        /// <summary>
        /// The default document format for a new company in the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public Guid DefaultDocumentFormatId
        {
            get { return _defaultDocumentFormatId; }
            set
            {
                if (_defaultDocumentFormatId == value)
                    return;

                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), _defaultDocumentFormatId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), value);

                RaisePropertyChanging("DefaultDocumentFormatId");
                RaisePropertyChanging("DefaultDocumentFormat");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                _defaultDocumentFormatId = value;
                RaisePropertyChanged("DefaultDocumentFormatId");
                RaisePropertyChanged("DefaultDocumentFormat");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        /// <summary>
        /// Foreign key to WorkTypeEntity, with Guid.Empty as the no-work-type value that makes
        /// DefaultWorkType return null.
        /// </summary>
        private Guid _defaultWorkTypeId;
        /// <summary>
        /// The default work type for a new company in the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public Guid DefaultWorkTypeId
        {
            get { return _defaultWorkTypeId; }
            set
            {
                if (_defaultWorkTypeId == value)
                    return;

                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), _defaultWorkTypeId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value);

                RaisePropertyChanging("DefaultWorkTypeId");
                RaisePropertyChanging("DefaultWorkType");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                _defaultWorkTypeId = value;
                RaisePropertyChanged("DefaultWorkTypeId");
                RaisePropertyChanged("DefaultWorkType");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        /// <summary>
        /// Foreign key to TaxRateEntity; DefaultNoTaxTaxRateId points at the same entity type.
        /// </summary>
        private Guid _defaultTaxRateId;
        /// <summary>
        /// The default tax rate used in the system when raising invoice and estimate lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public Guid DefaultTaxRateId
        {
            get { return _defaultTaxRateId; }
            set
            {
                if (_defaultTaxRateId == value)
                    return;

                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(TaxRateEntity), _defaultTaxRateId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(TaxRateEntity), value);

                RaisePropertyChanging("DefaultTaxRateId");
                RaisePropertyChanging("DefaultTaxRate");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                _defaultTaxRateId = value;
                RaisePropertyChanged("DefaultTaxRateId");
                RaisePropertyChanged("DefaultTaxRate");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        private Guid _defaultNoTaxTaxRateId;
        /// <summary>
        /// The default tax rate used in the system which indicates there is no tax component
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public Guid DefaultNoTaxTaxRateId
        {
            get { return _defaultNoTaxTaxRateId; }
            set
            {
                if (_defaultNoTaxTaxRateId == value)
                    return;

                // Both tax rate ids resolve against TaxRateEntity, so one rate may serve as both
                // defaults. In that case each id's setter notifies that rate's SystemOptions
                // collection separately.
                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(TaxRateEntity), _defaultNoTaxTaxRateId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(TaxRateEntity), value);

                RaisePropertyChanging("DefaultNoTaxTaxRateId");
                RaisePropertyChanging("DefaultNoTaxTaxRate");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                _defaultNoTaxTaxRateId = value;
                RaisePropertyChanged("DefaultNoTaxTaxRateId");
                RaisePropertyChanged("DefaultNoTaxTaxRate");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        /// <summary>
        /// Plain int with no lookup or navigation property.
        /// IsDefaultTaxCalculationMethodTaxInclusive compares it against
        /// TaxCalculationMethod.TaxIdInclusive.
        /// </summary>
        private int _defaultTaxCalculationMethodId;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int DefaultTaxCalculationMethodId
        {
            get { return _defaultTaxCalculationMethodId; }
            set
            {
                if (_defaultTaxCalculationMethodId == value)
                    return;

            
            RaisePropertyChanging("DefaultTaxCalculationMethodId");
            _defaultTaxCalculationMethodId = value;
            RaisePropertyChanged("DefaultTaxCalculationMethodId");
            }
        }

        /// <summary>
        /// Computed on every read by comparing the sales calculation method id with
        /// TaxCalculationMethod.TaxIdInclusive; the purchase method id is not considered. The
        /// DefaultTaxCalculationMethodId setter raises events only under its own name, so no change
        /// event ever carries this property's name.
        /// </summary>
        public bool IsDefaultTaxCalculationMethodTaxInclusive
        {
            get { return DefaultTaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive; }
        }

        
        /// <summary>
        /// Purchase-side counterpart of DefaultTaxCalculationMethodId. It has no derived inclusive
        /// flag in this class.
        /// </summary>
        private int _defaultPurchaseTaxCalculationMethodId;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int DefaultPurchaseTaxCalculationMethodId
        {
            get { return _defaultPurchaseTaxCalculationMethodId; }
            set
            {
                if (_defaultPurchaseTaxCalculationMethodId == value)
                    return;

            
            RaisePropertyChanging("DefaultPurchaseTaxCalculationMethodId");
            _defaultPurchaseTaxCalculationMethodId = value;
            RaisePropertyChanged("DefaultPurchaseTaxCalculationMethodId");
            }
        }

        
        /// <summary>
        /// Nullable int comparison treats null as unequal to every number and equal only to null.
        /// Clearing a value to null raises events, while assigning null a second time returns
        /// early.
        /// </summary>
        private int? _defaultDueDateScheduleTypeId;
        /// <summary>
        /// The default component for how due dates will be determined
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int? DefaultDueDateScheduleTypeId
        {
            get { return _defaultDueDateScheduleTypeId; }
            set
            {
                if (_defaultDueDateScheduleTypeId == value)
                    return;

            
            RaisePropertyChanging("DefaultDueDateScheduleTypeId");
            _defaultDueDateScheduleTypeId = value;
            RaisePropertyChanged("DefaultDueDateScheduleTypeId");
            }
        }

        
        /// <summary>
        /// Set separately from DefaultDueDateScheduleTypeId; nothing here keeps the two both null
        /// or both set.
        /// </summary>
        private int? _defaultDueDateOrdinal;
        /// <summary>
        /// The default component for how due dates will be determined
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int? DefaultDueDateOrdinal
        {
            get { return _defaultDueDateOrdinal; }
            set
            {
                if (_defaultDueDateOrdinal == value)
                    return;

            
            RaisePropertyChanging("DefaultDueDateOrdinal");
            _defaultDueDateOrdinal = value;
            RaisePropertyChanged("DefaultDueDateOrdinal");
            }
        }

        
        /// <summary>
        /// Read by AccountingSoftwareTwoWaySyncActivated, where null or an id outside its allow
        /// list makes two-way sync inactive.
        /// </summary>
        private int? _accountingSoftwareId;
        /// <summary>
        /// The Id of the accounting software being used
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int? AccountingSoftwareId
        {
            get { return _accountingSoftwareId; }
            set
            {
                if (_accountingSoftwareId == value)
                    return;

            
            RaisePropertyChanging("AccountingSoftwareId");
            _accountingSoftwareId = value;
            RaisePropertyChanged("AccountingSoftwareId");
            }
        }

        
        private string _accountingSoftwareToken;
        /// <summary>
        /// This is a string that may be used to sync the app with external software i.e. quickbooks, xero etc.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string AccountingSoftwareToken
        {
            get { return _accountingSoftwareToken; }
            set
            {
                if (_accountingSoftwareToken == value)
                    return;

            
            RaisePropertyChanging("AccountingSoftwareToken");
            _accountingSoftwareToken = value;
            RaisePropertyChanged("AccountingSoftwareToken");
            }
        }

        
        private bool _useAccountingSoftwareInvoiceNumbering;
        /// <summary>
        /// Indicates if the Invoice numbering is controlled by external software i.e. Xero.  If True the invoice number in the system will be blank
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool UseAccountingSoftwareInvoiceNumbering
        {
            get { return _useAccountingSoftwareInvoiceNumbering; }
            set
            {
                if (_useAccountingSoftwareInvoiceNumbering == value)
                    return;

            
            RaisePropertyChanging("UseAccountingSoftwareInvoiceNumbering");
            _useAccountingSoftwareInvoiceNumbering = value;
            RaisePropertyChanged("UseAccountingSoftwareInvoiceNumbering");
            }
        }

        
        /// <summary>
        /// The labour, product, payment and purchase accounting codes are independent strings with
        /// no metadata entries and no format checks in their setters.
        /// </summary>
        private string _defaultLabourAccountingCode;
        /// <summary>
        /// The accounting code to be used when creating new labour lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultLabourAccountingCode
        {
            get { return _defaultLabourAccountingCode; }
            set
            {
                if (_defaultLabourAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultLabourAccountingCode");
            _defaultLabourAccountingCode = value;
            RaisePropertyChanged("DefaultLabourAccountingCode");
            }
        }

        
        private string _defaultProductAccountingCode;
        /// <summary>
        /// The accounting code to be used when creating new material lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultProductAccountingCode
        {
            get { return _defaultProductAccountingCode; }
            set
            {
                if (_defaultProductAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultProductAccountingCode");
            _defaultProductAccountingCode = value;
            RaisePropertyChanged("DefaultProductAccountingCode");
            }
        }

        
        private string _defaultPaymentAccountingCode;
        /// <summary>
        /// The accounting code to be used when creating new payment lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultPaymentAccountingCode
        {
            get { return _defaultPaymentAccountingCode; }
            set
            {
                if (_defaultPaymentAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultPaymentAccountingCode");
            _defaultPaymentAccountingCode = value;
            RaisePropertyChanged("DefaultPaymentAccountingCode");
            }
        }

        
        private string _defaultPurchaseAccountingCode;
        /// <summary>
        /// The accounting code to be used when creating new purchase orders
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultPurchaseAccountingCode
        {
            get { return _defaultPurchaseAccountingCode; }
            set
            {
                if (_defaultPurchaseAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultPurchaseAccountingCode");
            _defaultPurchaseAccountingCode = value;
            RaisePropertyChanged("DefaultPurchaseAccountingCode");
            }
        }

        
        /// <summary>
        /// Each of the six job labels, from JobTypeDisplayName to JobCustom4DisplayName, is
        /// ValueRequired with Length(30) in the metadata class.
        /// </summary>
        private string _jobTypeDisplayName;
        /// <summary>
        /// The custom label for a job type
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobTypeDisplayName
        {
            get { return _jobTypeDisplayName; }
            set
            {
                if (_jobTypeDisplayName == value)
                    return;

            
            RaisePropertyChanging("JobTypeDisplayName");
            _jobTypeDisplayName = value;
            RaisePropertyChanged("JobTypeDisplayName");
            }
        }

        
        private string _jobType2DisplayName;
        /// <summary>
        /// The custom label for a job type2
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobType2DisplayName
        {
            get { return _jobType2DisplayName; }
            set
            {
                if (_jobType2DisplayName == value)
                    return;

            
            RaisePropertyChanging("JobType2DisplayName");
            _jobType2DisplayName = value;
            RaisePropertyChanged("JobType2DisplayName");
            }
        }

        
        private string _jobCustom1DisplayName;
        /// <summary>
        /// The custom label for a job custom field 1
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobCustom1DisplayName
        {
            get { return _jobCustom1DisplayName; }
            set
            {
                if (_jobCustom1DisplayName == value)
                    return;

            
            RaisePropertyChanging("JobCustom1DisplayName");
            _jobCustom1DisplayName = value;
            RaisePropertyChanged("JobCustom1DisplayName");
            }
        }

        
        private string _jobCustom2DisplayName;
        /// <summary>
        /// The custom label for a job custom field 2
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobCustom2DisplayName
        {
            get { return _jobCustom2DisplayName; }
            set
            {
                if (_jobCustom2DisplayName == value)
                    return;

            
            RaisePropertyChanging("JobCustom2DisplayName");
            _jobCustom2DisplayName = value;
            RaisePropertyChanged("JobCustom2DisplayName");
            }
        }

        
        private string _jobCustom3DisplayName;
        /// <summary>
        /// The custom label for a job custom field 3
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobCustom3DisplayName
        {
            get { return _jobCustom3DisplayName; }
            set
            {
                if (_jobCustom3DisplayName == value)
                    return;

            
            RaisePropertyChanging("JobCustom3DisplayName");
            _jobCustom3DisplayName = value;
            RaisePropertyChanged("JobCustom3DisplayName");
            }
        }

        
        private string _jobCustom4DisplayName;
        /// <summary>
        /// The custom label for a job custom field 4
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobCustom4DisplayName
        {
            get { return _jobCustom4DisplayName; }
            set
            {
                if (_jobCustom4DisplayName == value)
                    return;

            
            RaisePropertyChanging("JobCustom4DisplayName");
            _jobCustom4DisplayName = value;
            RaisePropertyChanged("JobCustom4DisplayName");
            }
        }

        
        /// <summary>
        /// Foreign key to CountryEntity, following the same pattern as SystemCurrencyId. Zero means
        /// no country, which also makes Country and CountryCode null.
        /// </summary>
        private int _countryId;
        /// <summary>
        /// The country that the system belongs to.  Used for validation in the system and tax rates.
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int CountryId
        {
            get { return _countryId; }
            set
            {
                if (_countryId == value)
                    return;

                // The old and new countries are found before the assignment, while the previous id
                // is still stored.
                var oldRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(CountryEntity), _countryId);
                var newRelatedEntity = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(CountryEntity), value);

                RaisePropertyChanging("CountryId");
                RaisePropertyChanging("Country");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanging("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanging("SystemOptions");

                _countryId = value;
                RaisePropertyChanged("CountryId");
                RaisePropertyChanged("Country");
                if (oldRelatedEntity != null)
                    oldRelatedEntity.RaisePropertyChanged("SystemOptions");

                if (newRelatedEntity != null)
                    newRelatedEntity.RaisePropertyChanged("SystemOptions");

            }
        }

        
        private bool _runSetupWizardOnLogin;
        /// <summary>
        /// After signing up, the setup wizard will run on the app's first login
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool RunSetupWizardOnLogin
        {
            get { return _runSetupWizardOnLogin; }
            set
            {
                if (_runSetupWizardOnLogin == value)
                    return;

            
            RaisePropertyChanging("RunSetupWizardOnLogin");
            _runSetupWizardOnLogin = value;
            RaisePropertyChanged("RunSetupWizardOnLogin");
            }
        }

        
        private bool _isEnquiryEngineSetUp;
        /// <summary>
        /// A value that indicates if the customer has set up their enquiry engine
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool IsEnquiryEngineSetUp
        {
            get { return _isEnquiryEngineSetUp; }
            set
            {
                if (_isEnquiryEngineSetUp == value)
                    return;

            
            RaisePropertyChanging("IsEnquiryEngineSetUp");
            _isEnquiryEngineSetUp = value;
            RaisePropertyChanged("IsEnquiryEngineSetUp");
            }
        }

        
        private bool _stripePaymentsEnabled;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool StripePaymentsEnabled
        {
            get { return _stripePaymentsEnabled; }
            set
            {
                if (_stripePaymentsEnabled == value)
                    return;

            
            RaisePropertyChanging("StripePaymentsEnabled");
            _stripePaymentsEnabled = value;
            RaisePropertyChanged("StripePaymentsEnabled");
            }
        }

        /// <summary>
        /// The initializer starts new instances in LinkOnly mode rather than at the int default of
        /// zero; EmailModeEnum reads this field through EmailMode.
        /// </summary>
        private int _emailMode = (int)EmailModeType.LinkOnly;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int EmailMode
        {
            get { return _emailMode; }
            set
            {
                // EmailModeEnum writes through this setter, so an equal mode set through either
                // property returns without events.
                if (_emailMode == value)
                    return;

            
            RaisePropertyChanging("EmailMode");
            _emailMode = value;
            RaisePropertyChanged("EmailMode");
            }
        }

        
        private bool _paymentRemindersEnabled;
        /// <summary>
        /// Indicates whether the user has payment reminders turned on
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool PaymentRemindersEnabled
        {
            get { return _paymentRemindersEnabled; }
            set
            {
                if (_paymentRemindersEnabled == value)
                    return;

            
            RaisePropertyChanging("PaymentRemindersEnabled");
            _paymentRemindersEnabled = value;
            RaisePropertyChanged("PaymentRemindersEnabled");
            }
        }

        
        private string _paymentReminderMessage;
        /// <summary>
        /// The message attached to a payment reminder email
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string PaymentReminderMessage
        {
            get { return _paymentReminderMessage; }
            set
            {
                if (_paymentReminderMessage == value)
                    return;

            
            RaisePropertyChanging("PaymentReminderMessage");
            _paymentReminderMessage = value;
            RaisePropertyChanged("PaymentReminderMessage");
            }
        }

        
        private bool _allowCustomerToMarkAsPaidInvoiceOnline;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool AllowCustomerToMarkAsPaidInvoiceOnline
        {
            get { return _allowCustomerToMarkAsPaidInvoiceOnline; }
            set
            {
                if (_allowCustomerToMarkAsPaidInvoiceOnline == value)
                    return;

            
            RaisePropertyChanging("AllowCustomerToMarkAsPaidInvoiceOnline");
            _allowCustomerToMarkAsPaidInvoiceOnline = value;
            RaisePropertyChanged("AllowCustomerToMarkAsPaidInvoiceOnline");
            }
        }

        
        /// <summary>
        /// Consulted through AppContext.Current.SystemOptions as the last condition of
        /// AccountingSoftwareTwoWaySyncActivated.
        /// </summary>
        private bool _accountingTwoWaySyncEnabled;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool AccountingTwoWaySyncEnabled
        {
            get { return _accountingTwoWaySyncEnabled; }
            set
            {
                if (_accountingTwoWaySyncEnabled == value)
                    return;

            
            _accountingTwoWaySyncEnabled = value;
            RaisePropertyChanged("AccountingTwoWaySyncEnabled");
            }
        }

        
        private bool _estimateRemindersEnabled;
        /// <summary>
        /// Indicates whether the user has quote reminders turned on
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool EstimateRemindersEnabled
        {
            get { return _estimateRemindersEnabled; }
            set
            {
                if (_estimateRemindersEnabled == value)
                    return;

            
            RaisePropertyChanging("EstimateRemindersEnabled");
            _estimateRemindersEnabled = value;
            RaisePropertyChanged("EstimateRemindersEnabled");
            }
        }

        
        /// <summary>
        /// Has Length(220) in the metadata class, shared with PaymentReminderMessage under the
        /// ReminderMessage description key, and is not required.
        /// </summary>
        private string _quoteReminderMessage;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string QuoteReminderMessage
        {
            get { return _quoteReminderMessage; }
            set
            {
                if (_quoteReminderMessage == value)
                    return;

            
            RaisePropertyChanging("QuoteReminderMessage");
            _quoteReminderMessage = value;
            RaisePropertyChanged("QuoteReminderMessage");
            }
        }

        
        private bool _allowCustomerToAcceptEstimateOnline;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool AllowCustomerToAcceptEstimateOnline
        {
            get { return _allowCustomerToAcceptEstimateOnline; }
            set
            {
                if (_allowCustomerToAcceptEstimateOnline == value)
                    return;

            
            RaisePropertyChanging("AllowCustomerToAcceptEstimateOnline");
            _allowCustomerToAcceptEstimateOnline = value;
            RaisePropertyChanged("AllowCustomerToAcceptEstimateOnline");
            }
        }

        
        private bool _allowCustomerToDeclineEstimateOnline;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool AllowCustomerToDeclineEstimateOnline
        {
            get { return _allowCustomerToDeclineEstimateOnline; }
            set
            {
                if (_allowCustomerToDeclineEstimateOnline == value)
                    return;

            
            RaisePropertyChanging("AllowCustomerToDeclineEstimateOnline");
            _allowCustomerToDeclineEstimateOnline = value;
            RaisePropertyChanged("AllowCustomerToDeclineEstimateOnline");
            }
        }

        
        private string _defaultCISLabourAccountingCode;
        /// <summary>
        /// The cis specific accounting code to be used when creating new labour lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultCISLabourAccountingCode
        {
            get { return _defaultCISLabourAccountingCode; }
            set
            {
                if (_defaultCISLabourAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultCISLabourAccountingCode");
            _defaultCISLabourAccountingCode = value;
            RaisePropertyChanged("DefaultCISLabourAccountingCode");
            }
        }

        
        private string _defaultCISProductAccountingCode;
        /// <summary>
        /// The cis specific accounting code to be used when creating new material lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultCISProductAccountingCode
        {
            get { return _defaultCISProductAccountingCode; }
            set
            {
                if (_defaultCISProductAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultCISProductAccountingCode");
            _defaultCISProductAccountingCode = value;
            RaisePropertyChanged("DefaultCISProductAccountingCode");
            }
        }

        
        private string _defaultCISPurchaseLabourAccountingCode;
        /// <summary>
        /// The cis specific accounting code to be used when creating new purchase labour lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultCISPurchaseLabourAccountingCode
        {
            get { return _defaultCISPurchaseLabourAccountingCode; }
            set
            {
                if (_defaultCISPurchaseLabourAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultCISPurchaseLabourAccountingCode");
            _defaultCISPurchaseLabourAccountingCode = value;
            RaisePropertyChanged("DefaultCISPurchaseLabourAccountingCode");
            }
        }

        
        private string _defaultCISPurchaseProductAccountingCode;
        /// <summary>
        /// The cis specific accounting code to be used when creating new purchase material lines
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string DefaultCISPurchaseProductAccountingCode
        {
            get { return _defaultCISPurchaseProductAccountingCode; }
            set
            {
                if (_defaultCISPurchaseProductAccountingCode == value)
                    return;

            
            RaisePropertyChanging("DefaultCISPurchaseProductAccountingCode");
            _defaultCISPurchaseProductAccountingCode = value;
            RaisePropertyChanged("DefaultCISPurchaseProductAccountingCode");
            }
        }

        
        /// <summary>
        /// Decimal equality ignores scale, so replacing 20.0 with 20.00 returns early and the
        /// stored value keeps its original scale. Null compares unequal to every number, so
        /// clearing or first setting the rate raises both events.
        /// </summary>
        private decimal? _cisDeductionRate;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public decimal? CISDeductionRate
        {
            get { return _cisDeductionRate; }
            set
            {
                if (_cisDeductionRate == value)
                    return;

            
            RaisePropertyChanging("CISDeductionRate");
            _cisDeductionRate = value;
            RaisePropertyChanged("CISDeductionRate");
            }
        }

        
        /// <summary>
        /// Three states: null, true and false. Each transition between them raises both events, and
        /// assigning null again returns early.
        /// </summary>
        private bool? _cisMainContractor;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool? CISMainContractor
        {
            get { return _cisMainContractor; }
            set
            {
                if (_cisMainContractor == value)
                    return;

            
            RaisePropertyChanging("CISMainContractor");
            _cisMainContractor = value;
            RaisePropertyChanged("CISMainContractor");
            }
        }

        
        private bool? _cisSubContractor;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool? CISSubContractor
        {
            get { return _cisSubContractor; }
            set
            {
                if (_cisSubContractor == value)
                    return;

            
            RaisePropertyChanging("CISSubContractor");
            _cisSubContractor = value;
            RaisePropertyChanged("CISSubContractor");
            }
        }

        
        private bool? _cisEnabled;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool? CISEnabled
        {
            get { return _cisEnabled; }
            set
            {
                if (_cisEnabled == value)
                    return;

            
            RaisePropertyChanging("CISEnabled");
            _cisEnabled = value;
            RaisePropertyChanged("CISEnabled");
            }
        }

        
        private bool _drcEnabled;
        /// <summary>
        /// Determines whether Domestic Reverse Charge Tax is active on the company
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool DRCEnabled
        {
            get { return _drcEnabled; }
            set
            {
                if (_drcEnabled == value)
                    return;

            
            RaisePropertyChanging("DRCEnabled");
            _drcEnabled = value;
            RaisePropertyChanged("DRCEnabled");
            }
        }

        
        /// <summary>
        /// Non-nullable, so a new instance starts at 0. As with CISDeductionRate, a scale-only
        /// change such as 10.0 to 10.00 counts as equal and keeps the old representation.
        /// </summary>
        private decimal _defaultMiscMarkupPercentage;
        /// <summary>
        /// The default markup percentage used for misc charges on quote/invoice/purchase order
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public decimal DefaultMiscMarkupPercentage
        {
            get { return _defaultMiscMarkupPercentage; }
            set
            {
                if (_defaultMiscMarkupPercentage == value)
                    return;

            
            RaisePropertyChanging("DefaultMiscMarkupPercentage");
            _defaultMiscMarkupPercentage = value;
            RaisePropertyChanged("DefaultMiscMarkupPercentage");
            }
        }

        
        private bool _smsEnabled;
        /// <summary>
        /// Determines whether SMS messages are enabled on the company
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool SMSEnabled
        {
            get { return _smsEnabled; }
            set
            {
                if (_smsEnabled == value)
                    return;

            
            RaisePropertyChanging("SMSEnabled");
            _smsEnabled = value;
            RaisePropertyChanged("SMSEnabled");
            }
        }

        
        /// <summary>
        /// Unlike the other string settings, a real change here also triggers
        /// OnSystemLanguageCodeChanged after the change events.
        /// </summary>
        private string _systemLanguageCode;
        /// <summary>
        /// The language used in the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string SystemLanguageCode
        {
            get { return _systemLanguageCode; }
            set
            {
                if (_systemLanguageCode == value)
                    return;

            
            RaisePropertyChanging("SystemLanguageCode");
            _systemLanguageCode = value;
            RaisePropertyChanged("SystemLanguageCode");
            // Runs after PropertyChanged, so handlers of that event see the new code before
            // LanguageHelper is told. An equal value returns at the guard and never reaches this
            // call.
            OnSystemLanguageCodeChanged();
            }
        }

        
        private bool _isCalendarIntegrationEnabled;
        /// <summary>
        /// Indicates whether the calendar integration setting is enabled
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool IsCalendarIntegrationEnabled
        {
            get { return _isCalendarIntegrationEnabled; }
            set
            {
                if (_isCalendarIntegrationEnabled == value)
                    return;

            
            RaisePropertyChanging("IsCalendarIntegrationEnabled");
            _isCalendarIntegrationEnabled = value;
            RaisePropertyChanged("IsCalendarIntegrationEnabled");
            }
        }

        
        /// <summary>
        /// Raw int with no wrapper or range check in this class.
        /// </summary>
        private int _newDocumentThemeTemplateType;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public int NewDocumentThemeTemplateType
        {
            get { return _newDocumentThemeTemplateType; }
            set
            {
                if (_newDocumentThemeTemplateType == value)
                    return;

            
            RaisePropertyChanging("NewDocumentThemeTemplateType");
            _newDocumentThemeTemplateType = value;
            RaisePropertyChanged("NewDocumentThemeTemplateType");
            }
        }

        
        /// <summary>
        /// Has Length(10) without ValueRequired in the metadata class, matching the other prefixes.
        /// </summary>
        private string _jobServiceReportPrefix;
        /// <summary>
        /// A prefix that is shown before a numberical value in an job service report number (i.e. JSR-100)
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobServiceReportPrefix
        {
            get { return _jobServiceReportPrefix; }
            set
            {
                if (_jobServiceReportPrefix == value)
                    return;

            
            RaisePropertyChanging("JobServiceReportPrefix");
            _jobServiceReportPrefix = value;
            RaisePropertyChanged("JobServiceReportPrefix");
            }
        }

        
        /// <summary>
        /// ValueRequired with Length(10) in the metadata class, matching the other next-sequence
        /// settings; it is stored as text.
        /// </summary>
        private string _jobServiceReportNextSequence;
        /// <summary>
        /// The numerical value of the next job service report number to be assigned by the system
        /// </summary>
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public string JobServiceReportNextSequence
        {
            get { return _jobServiceReportNextSequence; }
            set
            {
                if (_jobServiceReportNextSequence == value)
                    return;

            
            RaisePropertyChanging("JobServiceReportNextSequence");
            _jobServiceReportNextSequence = value;
            RaisePropertyChanged("JobServiceReportNextSequence");
            }
        }

        
        /// <summary>
        /// Accept and decline permissions are separate flags here, as they are for estimates, so
        /// either can be allowed alone.
        /// </summary>
        private bool _allowCustomerToAcceptJobServiceReportOnline;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool AllowCustomerToAcceptJobServiceReportOnline
        {
            get { return _allowCustomerToAcceptJobServiceReportOnline; }
            set
            {
                if (_allowCustomerToAcceptJobServiceReportOnline == value)
                    return;

            
            RaisePropertyChanging("AllowCustomerToAcceptJobServiceReportOnline");
            _allowCustomerToAcceptJobServiceReportOnline = value;
            RaisePropertyChanged("AllowCustomerToAcceptJobServiceReportOnline");
            }
        }

        
        private bool _allowCustomerToDeclineJobServiceReportOnline;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool AllowCustomerToDeclineJobServiceReportOnline
        {
            get { return _allowCustomerToDeclineJobServiceReportOnline; }
            set
            {
                if (_allowCustomerToDeclineJobServiceReportOnline == value)
                    return;

            
            RaisePropertyChanging("AllowCustomerToDeclineJobServiceReportOnline");
            _allowCustomerToDeclineJobServiceReportOnline = value;
            RaisePropertyChanged("AllowCustomerToDeclineJobServiceReportOnline");
            }
        }

        
        private bool _estimateRemindersSMSEnabled;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool EstimateRemindersSMSEnabled
        {
            get { return _estimateRemindersSMSEnabled; }
            set
            {
                if (_estimateRemindersSMSEnabled == value)
                    return;

            
            RaisePropertyChanging("EstimateRemindersSMSEnabled");
            _estimateRemindersSMSEnabled = value;
            RaisePropertyChanged("EstimateRemindersSMSEnabled");
            }
        }

        
        private bool _paymentRemindersSMSEnabled;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool PaymentRemindersSMSEnabled
        {
            get { return _paymentRemindersSMSEnabled; }
            set
            {
                if (_paymentRemindersSMSEnabled == value)
                    return;

            
            RaisePropertyChanging("PaymentRemindersSMSEnabled");
            _paymentRemindersSMSEnabled = value;
            RaisePropertyChanged("PaymentRemindersSMSEnabled");
            }
        }

        #endregion

        #region Navigation Properties

        /// <summary>
        /// Get the country that the system belongs to.  Used for validation in the system and tax rates.
        /// </summary>
        public CountryEntity Country
        {
            // Resolves the country from the shared context on every read; no entity reference is
            // cached in this class.
            get
            {
                // Null when the entity is detached or when CountryId is zero, the no-country
                // value.
                if (this.DomainContext == null || this.CountryId == 0)
                    return null;

                // A new EntityKey is built from the type and the current id on each read, so the
                // result always follows the latest CountryId.
                return this.DomainContext.FindEntityByEntityKey<CountryEntity>(new EntityKey(typeof(CountryEntity), CountryId));
            }
            set
            {
                // The comparison goes through the getter, so a detached entity always sees null
                // here. Assigning null while detached returns early and leaves CountryId as it is,
                // while assigning a country while detached falls through to the exception below.
                if (this.Country == value)
                    return;

                
                if (value != null)
                {
                    // The assigned country must live in the same DomainContext as this entity. A
                    // detached entity on either side also throws, so the stored id can only refer
                    // to an entity in the shared context.
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes the related key as int, so its Key must be a boxed int. Going
                    // through CountryId raises the id, navigation and collection notifications
                    // from that setter.
                    CountryId = (int)value.Key;
                }
                else
                    CountryId = 0;

                // Raised after the CountryId setter has already raised Country, so listeners can
                // receive two changed events for Country from one assignment.
                RaisePropertyChanged("Country");
            }
        }
        
        /// <summary>
        /// Get the default price group for a new customer entity in the system
        /// </summary>
        public PriceGroupEntity DefaultPriceGroup
        {
            get
            {
                // Guid.Empty stands for no price group, matching what assigning null writes in the
                // setter.
                if (this.DomainContext == null || this.DefaultPriceGroupId == Guid.Empty)
                    return null;

                return this.DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), DefaultPriceGroupId));
            }
            set
            {
                // As with Country, a detached entity reads null here, so null returns early and a
                // non-null value reaches the context check and throws.
                if (this.DefaultPriceGroup == value)
                    return;

                
                if (value != null)
                {
                    // Both entities must share one DomainContext, or the assignment throws before
                    // any id changes.
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes as Guid; a related entity whose Key is boxed as any other type
                    // throws InvalidCastException here.
                    DefaultPriceGroupId = (Guid)value.Key;
                }
                else
                    DefaultPriceGroupId = Guid.Empty;

                // Follows the DefaultPriceGroupId setter, which has already announced
                // DefaultPriceGroup when the id changed.
                RaisePropertyChanged("DefaultPriceGroup");
            }
        }
        
        /// <summary>
        /// Get the currency used in the system
        /// </summary>
        public SystemCurrencyEntity SystemCurrency
        {
            get
            {
                // Zero stands for no currency, matching what assigning null writes in the setter.
                if (this.DomainContext == null || this.SystemCurrencyId == 0)
                    return null;

                return this.DomainContext.FindEntityByEntityKey<SystemCurrencyEntity>(new EntityKey(typeof(SystemCurrencyEntity), SystemCurrencyId));
            }
            set
            {
                // Goes through the getter, so the same detached-entity behaviour as Country
                // applies.
                if (this.SystemCurrency == value)
                    return;

                
                if (value != null)
                {
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes the currency key as int; the SystemCurrencyId setter then notifies
                    // both currencies' SystemOptions collections.
                    SystemCurrencyId = (int)value.Key;
                }
                else
                    SystemCurrencyId = 0;

                RaisePropertyChanged("SystemCurrency");
            }
        }
        
        /// <summary>
        /// Get the system timezone used by the MS SQL Server
        /// </summary>
        public SystemTimeZoneEntity SystemTimeZone
        {
            get
            {
                // Zero stands for no time zone, matching what assigning null writes in the setter.
                if (this.DomainContext == null || this.SystemTimeZoneId == 0)
                    return null;

                return this.DomainContext.FindEntityByEntityKey<SystemTimeZoneEntity>(new EntityKey(typeof(SystemTimeZoneEntity), SystemTimeZoneId));
            }
            set
            {
                if (this.SystemTimeZone == value)
                    return;

                
                if (value != null)
                {
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes the time zone key as int before handing it to the SystemTimeZoneId
                    // setter.
                    SystemTimeZoneId = (int)value.Key;
                }
                else
                    SystemTimeZoneId = 0;

                RaisePropertyChanged("SystemTimeZone");
            }
        }
        
        /// <summary>
        /// Get the default tax rate used in the system when raising invoice and estimate lines
        /// </summary>
        public TaxRateEntity DefaultTaxRate
        {
            get
            {
                // Guid.Empty stands for no default tax rate.
                if (this.DomainContext == null || this.DefaultTaxRateId == Guid.Empty)
                    return null;

                return this.DomainContext.FindEntityByEntityKey<TaxRateEntity>(new EntityKey(typeof(TaxRateEntity), DefaultTaxRateId));
            }
            set
            {
                if (this.DefaultTaxRate == value)
                    return;

                
                if (value != null)
                {
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes as Guid; the DefaultTaxRateId setter raises the id, navigation and
                    // collection notifications.
                    DefaultTaxRateId = (Guid)value.Key;
                }
                else
                    DefaultTaxRateId = Guid.Empty;

                RaisePropertyChanged("DefaultTaxRate");
            }
        }
        
        /// <summary>
        /// Get the default work type for a new company in the system
        /// </summary>
        public WorkTypeEntity DefaultWorkType
        {
            get
            {
                // Guid.Empty stands for no default work type.
                if (this.DomainContext == null || this.DefaultWorkTypeId == Guid.Empty)
                    return null;

                return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), DefaultWorkTypeId));
            }
            set
            {
                if (this.DefaultWorkType == value)
                    return;

                
                if (value != null)
                {
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes as Guid before handing off to the DefaultWorkTypeId setter.
                    DefaultWorkTypeId = (Guid)value.Key;
                }
                else
                    DefaultWorkTypeId = Guid.Empty;

                RaisePropertyChanged("DefaultWorkType");
            }
        }
        
        /// <summary>
        /// Get the default document format for a new company in the system
        /// </summary>
        public DocumentFormatEntity DefaultDocumentFormat
        {
            get
            {
                // Guid.Empty stands for no default document format.
                if (this.DomainContext == null || this.DefaultDocumentFormatId == Guid.Empty)
                    return null;

                return this.DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), DefaultDocumentFormatId));
            }
            set
            {
                if (this.DefaultDocumentFormat == value)
                    return;

                
                if (value != null)
                {
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes as Guid before handing off to the DefaultDocumentFormatId setter.
                    DefaultDocumentFormatId = (Guid)value.Key;
                }
                else
                    DefaultDocumentFormatId = Guid.Empty;

                RaisePropertyChanged("DefaultDocumentFormat");
            }
        }
        
        /// <summary>
        /// Get the default tax rate used in the system which indicates there is no tax component
        /// </summary>
        public TaxRateEntity DefaultNoTaxTaxRate
        {
            get
            {
                // Guid.Empty stands for no zero-tax default; it resolves against the same
                // TaxRateEntity type as DefaultTaxRate.
                if (this.DomainContext == null || this.DefaultNoTaxTaxRateId == Guid.Empty)
                    return null;

                return this.DomainContext.FindEntityByEntityKey<TaxRateEntity>(new EntityKey(typeof(TaxRateEntity), DefaultNoTaxTaxRateId));
            }
            set
            {
                // Compares against the current resolved rate, so assigning the rate already linked
                // returns without events.
                if (this.DefaultNoTaxTaxRate == value)
                    return;

                
                if (value != null)
                {
                    if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        throw new Exception(NavigationPropertyDomainContextError);

                    // Unboxes as Guid; the same rate may also be assigned to DefaultTaxRate
                    // without conflict.
                    DefaultNoTaxTaxRateId = (Guid)value.Key;
                }
                else
                    DefaultNoTaxTaxRateId = Guid.Empty;

                RaisePropertyChanged("DefaultNoTaxTaxRate");
            }
        }
        
        #endregion

        
        /// <summary>
        /// These three flags sit outside the persistent region but follow the same guard, changing,
        /// assign, changed sequence as the other settings.
        /// </summary>
        private bool _scheduleItemEmailConfirmationDefault;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool ScheduleItemEmailConfirmationDefault
        {
            get { return _scheduleItemEmailConfirmationDefault; }
            set
            {
                if (_scheduleItemEmailConfirmationDefault == value)
                    return;

            
            RaisePropertyChanging("ScheduleItemEmailConfirmationDefault");
            _scheduleItemEmailConfirmationDefault = value;
            RaisePropertyChanged("ScheduleItemEmailConfirmationDefault");
            }
        }

        
        private bool _scheduleItemRemindersSMSEnabled;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool ScheduleItemRemindersSMSEnabled
        {
            get { return _scheduleItemRemindersSMSEnabled; }
            set
            {
                if (_scheduleItemRemindersSMSEnabled == value)
                    return;

            
            RaisePropertyChanging("ScheduleItemRemindersSMSEnabled");
            _scheduleItemRemindersSMSEnabled = value;
            RaisePropertyChanged("ScheduleItemRemindersSMSEnabled");
            }
        }

        
        private bool _smsRemindersDefault;
        [Newtonsoft.Json.JsonProperty()][DataMember]
        public bool SMSRemindersDefault
        {
            get { return _smsRemindersDefault; }
            set
            {
                if (_smsRemindersDefault == value)
                    return;

            
            RaisePropertyChanging("SMSRemindersDefault");
            _smsRemindersDefault = value;
            RaisePropertyChanged("SMSRemindersDefault");
            }
        }

        #region Custom Methods

        /// <summary>
        /// Override hook that receives a context. For each of the eight foreign keys, it asks
        /// RaiseParentCollectionChanged to notify the SystemOptions collection of the parent type
        /// under that key. Int keys for currency, time zone and country are passed alongside the
        /// Guid keys, and the two tax rate ids both target TaxRateEntity. A new foreign key added
        /// to this class needs a matching call here for its parent collection to be included.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Reads backing fields directly, so no property logic or notifications run while the
            // parents are being told.
            RaiseParentCollectionChanged(context, _systemCurrencyId, typeof(SystemCurrencyEntity), "SystemOptions");
            RaiseParentCollectionChanged(context, _systemTimeZoneId, typeof(SystemTimeZoneEntity), "SystemOptions");
            RaiseParentCollectionChanged(context, _defaultPriceGroupId, typeof(PriceGroupEntity), "SystemOptions");
            RaiseParentCollectionChanged(context, _defaultDocumentFormatId, typeof(DocumentFormatEntity), "SystemOptions");
            RaiseParentCollectionChanged(context, _defaultWorkTypeId, typeof(WorkTypeEntity), "SystemOptions");
            RaiseParentCollectionChanged(context, _defaultTaxRateId, typeof(TaxRateEntity), "SystemOptions");
            // The zero-tax default targets the same parent type as the default tax rate, so one
            // rate can be passed twice when both ids match.
            RaiseParentCollectionChanged(context, _defaultNoTaxTaxRateId, typeof(TaxRateEntity), "SystemOptions");
            RaiseParentCollectionChanged(context, _countryId, typeof(CountryEntity), "SystemOptions");
        }

        /// <summary>
        /// Applies the new system language unless LanguageHelper.IgnoreCompanyLanguageToggle is
        /// true.
        /// </summary>
        void OnSystemLanguageCodeChanged()
        {
            if (LanguageHelper.IgnoreCompanyLanguageToggle == false)
            {
                // Passes the field value straight through, so a null or empty code reaches
                // SetLanguage as it is.
                LanguageHelper.SetLanguage(_systemLanguageCode);
            }
        }

        /// <summary>
        /// Null-conditional: null whenever Country is null, for example when the entity is detached
        /// or CountryId is zero.
        /// </summary>
        public string CountryCode => Country?.Code;

        /// <summary>
        /// Depends only on LanguageHelper.FeatureAvailableForLanguages and reads no field of this
        /// entity, so every instance gives the same answer under the same language state.
        /// </summary>
        public bool ArePaymentsAvailable()
        {
            return LanguageHelper.FeatureAvailableForLanguages();
        }

        /// <summary>
        /// Whether the company may use quote reminders (the shared quote and invoice reminder gate).
        /// </summary>
        public bool IsEstimateReminderAvailable()
        {
            // Resolves the feature-access service from AppContext on every call instead of keeping
            // it in a field.
            return AppContext.GetService<Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService>().IsQuoteAndInvoiceRemindersAvailable();
        }

        #endregion

        #region Partial Methods


        /// <summary>
        /// Null means not yet computed. After the first computation it holds true or false for the
        /// rest of this instance's life.
        /// </summary>
        bool? _invoiceTwoWaySyncActivated;
        /// <summary>
        /// Field used to store value to stop the feature
        /// toggle method being called too many times
        /// </summary>
        public bool InvoiceTwoWaySyncActivated
        {
            get
            {
                // The language gate is checked on every read, ahead of the cache, so a closed gate
                // returns false even after true has been cached.
                if (!LanguageHelper.FeatureAvailableForLanguages())
                    return false;

                // Example: on the first read, with AccountingSoftwareId 1, both toggles on and the
                // sync flag true, true is cached. Later reads return it without calling the
                // helper, so later changes to the id, the toggles or the flag are not seen by this
                // instance.
                if (_invoiceTwoWaySyncActivated == null)
                    _invoiceTwoWaySyncActivated = AccountingSoftwareTwoWaySyncActivated();

                // The field is never null at this point, so the default only affects the type
                // conversion, not the value.
                return _invoiceTwoWaySyncActivated.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Decides two-way sync with early exits: the language gate first, then a non-null
        /// AccountingSoftwareId on the allow list, then both feature toggles and the sync flag
        /// together.
        /// </summary>
        bool AccountingSoftwareTwoWaySyncActivated()
        {
            // Repeats the gate the getter already checks, so a direct call stays gated too.
            if (!LanguageHelper.FeatureAvailableForLanguages())
                return false;

            // Allow list of accounting software ids checked below; Contains on the array comes
            // from System.Linq.
            int[] validAccountingSoftwareIds = { 1 };

            // A null id returns false before Value is read, so Value never throws here. Example:
            // an id of 2 fails Contains and returns false.
            if (AccountingSoftwareId is null || !validAccountingSoftwareIds.Contains(AccountingSoftwareId.Value))
                return false;

            // Both toggles are read into locals before the final expression, so both are queried
            // whenever this point is reached, even if the sync flag turns out false.
            bool isAccountingTwoWaySyncUIActive = FeatureToggleHelper.IsFeatureEnabled(Feature.AccountingTwoWaySyncUI);
            bool isXeroWaySyncActive = FeatureToggleHelper.IsFeatureEnabled(Feature.XeroTwoWaySync);

            // The sync flag comes from AppContext.Current.SystemOptions rather than this
            // instance's own field, and all three conditions must be true.
            return AppContext.Current.SystemOptions.AccountingTwoWaySyncEnabled &&
                   isAccountingTwoWaySyncUIActive &&
                   isXeroWaySyncActive;
        }


        /// <summary>
        /// Properties here hold no data. Each shares its name with an entity property and carries
        /// ValueRequired, Length and Description attributes, with Description naming a key in
        /// AppStrings. Entity properties without a counterpart here, such as CompanyLicenceNumber
        /// or the purchase-order numbering, get no such attributes.
        /// </summary>
        public class SystemOptionEntityMetadata
        {
            /// <summary>
            /// The only company detail marked ValueRequired; its limit is Length(100).
            /// </summary>
            [ValueRequired]
            [Length(100)]
            [Description(typeof(AppStrings), "CompanyInfoName")]
            public string CompanyName
            { get; set; }

            /// <summary>
            /// Optional, with a shorter Length(50) than the company name.
            /// </summary>
            [Length(50)]
            [Description(typeof(AppStrings), "CompanyInfoTaxNumber")]
            public string CompanyNumber
            { get; set; }

            /// <summary>
            /// Prefixes carry no ValueRequired, so an empty prefix passes while the matching
            /// next-sequence entry is required.
            /// </summary>
            [Length(10)]
            [Description(typeof(AppStrings), "QuoteSettingsNumberPrefix")]
            public string EstimatePrefix
            { get; set; }

            /// <summary>
            /// Required and limited to Length(10), the same as the prefix beside it.
            /// </summary>
            [ValueRequired]
            [Length(10)]
            [Description(typeof(AppStrings), "QuoteSettingsNextNumber")]
            public string EstimateNextSequence
            { get; set; }


            /// <summary>
            /// Both reminder messages share the ReminderMessage description key and Length(220);
            /// neither is required.
            /// </summary>
            [Length(220)]
            [Description(typeof(AppStrings), "ReminderMessage")]
            public string QuoteReminderMessage
            { get; set; }

            /// <summary>
            /// Same rules as the estimate prefix: optional, with Length(10).
            /// </summary>
            [Length(10)]
            [Description(typeof(AppStrings), "InvoiceSettingsNumberPrefix")]
            public string InvoicePrefix
            { get; set; }

            /// <summary>
            /// Required with Length(10), mirroring EstimateNextSequence.
            /// </summary>
            [ValueRequired]
            [Length(10)]
            [Description(typeof(AppStrings), "InvoiceSettingsNextNumber")]
            public string InvoiceNextSequence
            { get; set; }

            /// <summary>
            /// Same attributes as QuoteReminderMessage, including the shared description key.
            /// </summary>
            [Length(220)]
            [Description(typeof(AppStrings), "ReminderMessage")]
            public string PaymentReminderMessage
            { get; set; }

            /// <summary>
            /// Optional job prefix with Length(10).
            /// </summary>
            [Length(10)]
            [Description(typeof(AppStrings), "JobSettingsJobPrefix")]
            public string JobPrefix
            { get; set; }

            /// <summary>
            /// Required with Length(10), like the other next-sequence entries.
            /// </summary>
            [ValueRequired]
            [Length(10)]
            [Description(typeof(AppStrings), "JobSettingsJobNextNumber")]
            public string JobNextSequence
            { get; set; }

            /// <summary>
            /// All six job label entries are required with Length(30); only their description keys
            /// differ.
            /// </summary>
            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "JobSettingsCategory1")]
            public string JobTypeDisplayName
            { get; set; }

            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "JobSettingsCategory2")]
            public string JobType2DisplayName
            { get; set; }

            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "JobSettingsCustomField1")]
            public string JobCustom1DisplayName
            { get; set; }

            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "JobSettingsCustomField2")]
            public string JobCustom2DisplayName
            { get; set; }

            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "JobSettingsCustomField3")]
            public string JobCustom3DisplayName
            { get; set; }

            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "JobSettingsCustomField4")]
            public string JobCustom4DisplayName
            { get; set; }

            /// <summary>
            /// Service report prefix follows the prefix pattern: optional, with Length(10).
            /// </summary>
            [Length(10)]
            [Description(typeof(AppStrings), "JobSettingsJSRPrefix")]
            public string JobServiceReportPrefix
            { get; set; }

            /// <summary>
            /// Required with Length(10), completing the same prefix and sequence pairing used for
            /// invoices, estimates and jobs.
            /// </summary>
            [ValueRequired]
            [Length(10)]
            [Description(typeof(AppStrings), "JobSettingsJSRNextNumber")]
            public string JobServiceReportNextSequence
            { get; set; }
        }

        #endregion
    }
}
