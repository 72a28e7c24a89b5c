/*
 * Models an invoice as a change-tracked entity held in a domain context, and keeps its money
 * totals, status captions and UI permission flags in step with its related lines, payments, credit
 * notes and tax rows. Scalar property setters follow one notify pattern, and several call private
 * On…Changed hooks that cascade defaults, such as a new customer pulling in its price group,
 * document format and tax method. Child collections are found by scanning the context's entity
 * sets for matching invoice ids. CalcTotals rebuilds the tax rows first, then derives SubTotal,
 * Tax, Total, Paid, Due and IsFullyPaid, then refreshes the display list in TotalItems. Bulk edits
 * to lines are wrapped in SuspendCalcTotals/ResumeCalcTotals so that one recalculation runs at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Invoice entity whose key is the Guid Id; its validation rules come from the nested
    /// InvoiceEntityMetadata class and InvoiceEntityValidator. Parent links (customer, location,
    /// price group, document format, recurring invoice) are stored as ids and resolved through
    /// DomainContext on each access. Child collections are computed by filtering entity sets, not
    /// stored.
    /// </summary>
    [Metadata(typeof(InvoiceEntityMetadata))]
    [CustomValidator(typeof(InvoiceEntityValidator), "Validate")]
    public class InvoiceEntity : Entity, IInvoice
    {
        private Guid _Id;
        private string _InvoiceNumber;
        private int _InvoiceSequence;
        private string _CustomerRef;
        private string _Description;
        private string _FormattedDescription;
        private DateTime _CreatedOn;
        private string _CreatedBy;
        private decimal _Discount;
        private decimal _SubTotal;
        private decimal _Tax;
        private decimal _Total;
        private decimal _Paid;
        private decimal _amountCredited;
        private decimal _Due;
        private DateTime _InvoiceDate;
        private DateTime _DueDate;
        private DateTime? _RecurringInvoiceOccurrence;
        private int _TaxCalculationMethodId;
        private bool _IsTaxExempt;
        private bool _IsSentToCustomer;
        private bool _IsSentToAccountingSoftware;
        private bool _IsFullyPaid;
        private int _Status;
        private Guid _PriceGroupId;
        private Guid _DocumentFormatId;
        private Guid _CustomerId;
        private Guid? _CustomerLocationId;
        private Guid? _RecurringInvoiceId;
        private bool _includePaymentDetails;
        private bool _includeSurcharge;
        private int? _lastEmailStatus;
        private bool _automaticReminderEnabled;
        private bool _customerSMSReminderEnabled;
        private int? _accountingIntegrationStatus;
        private string _integrationReference;
        private decimal? _cisDeductionRate;
        private decimal? _cisDeductionAmount;
        private bool _drcEnabled;
        private string _terms;
        /// <summary>
        /// Nesting counter for SuspendCalcTotals/ResumeCalcTotals. While it is non-zero, CalcTotals
        /// and CalcTaxTotals return at once without doing anything, so calls must be paired for
        /// totals to update again.
        /// </summary>
        private int _suspendCalcTotalCount;
        private InvoiceType? _invoiceTypeId;
        private Guid? _estimateId;
        public decimal? _amountCopiedFromEstimate;
        private TaxCalculationMethod _taxCalculationMethod;
        /// <summary>
        /// Backing value for IsEditMode; the getter resets it to false whenever Status is not
        /// Approved.
        /// </summary>
        private bool _isEditMode;
        /// <summary>
        /// Cached display rows for TotalItems; built lazily and then either replaced or updated in
        /// place by UpdateTotalItems.
        /// </summary>
        private List<TotalItem> _totalItems;
        private TaxCalculationMethod _selectedTaxCalculationMethod;
        /// <summary>
        /// Created on first read of StatusBadge and reused afterwards; it holds a callback that
        /// returns this invoice.
        /// </summary>
        private InvoiceStatusFromInvoiceToBadgePropertiesConverter _converter;

        /// <summary>
        /// The key is boxed as object, so code in this class unboxes it with (Guid)Key or
        /// (Guid?)Key when matching child entities.
        /// </summary>
        public override object Key
        {
            get { return Id; }
        }

        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) return;
                // Once the entity is attached to a DomainContext the key may not change, because
                // the context and child entities refer to it; only detached entities can be given
                // a new Id.
                if (DomainContext != null)
                    throw new Exception(Entity.KeyPropertyChangeError);
                RaisePropertyChanging(nameof(Id));
                _Id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        [JsonProperty]
        [DataMember]
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set
            {
                // Shared setter pattern: a no-op when the value is unchanged, otherwise raise
                // changing, store, and raise changed, so listeners see both the before and after
                // state.
                if (_InvoiceNumber == value) return;
                RaisePropertyChanging(nameof(InvoiceNumber));
                _InvoiceNumber = value;
                RaisePropertyChanged(nameof(InvoiceNumber));
            }
        }

        [JsonProperty]
        [DataMember]
        public int InvoiceSequence
        {
            get { return _InvoiceSequence; }
            set
            {
                if (_InvoiceSequence == value) return;
                RaisePropertyChanging(nameof(InvoiceSequence));
                _InvoiceSequence = value;
                RaisePropertyChanged(nameof(InvoiceSequence));
            }
        }

        [JsonProperty]
        [DataMember]
        public string CustomerRef
        {
            get { return _CustomerRef; }
            set
            {
                if (_CustomerRef == value) return;
                RaisePropertyChanging(nameof(CustomerRef));
                _CustomerRef = value;
                RaisePropertyChanged(nameof(CustomerRef));
            }
        }

        [JsonProperty]
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description == value) return;
                RaisePropertyChanging(nameof(Description));
                _Description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        [JsonProperty]
        [DataMember]
        public string FormattedDescription
        {
            get { return _FormattedDescription; }
            set
            {
                if (_FormattedDescription == value) return;
                RaisePropertyChanging(nameof(FormattedDescription));
                _FormattedDescription = value;
                RaisePropertyChanged(nameof(FormattedDescription));
                // Runs after the changed event so that the plain-text Description is derived from
                // the value just stored.
                OnFormattedDescriptionChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set
            {
                if (_CreatedOn == value) return;
                RaisePropertyChanging(nameof(CreatedOn));
                _CreatedOn = value;
                RaisePropertyChanged(nameof(CreatedOn));
            }
        }

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set
            {
                if (_CreatedBy == value) return;
                RaisePropertyChanging(nameof(CreatedBy));
                _CreatedBy = value;
                RaisePropertyChanged(nameof(CreatedBy));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Discount
        {
            get { return _Discount; }
            set
            {
                if (_Discount == value) return;
                RaisePropertyChanging(nameof(Discount));
                _Discount = value;
                RaisePropertyChanged(nameof(Discount));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal SubTotal
        {
            get { return _SubTotal; }
            set
            {
                if (_SubTotal == value) return;
                RaisePropertyChanging(nameof(SubTotal));
                _SubTotal = value;
                RaisePropertyChanged(nameof(SubTotal));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Tax
        {
            get { return _Tax; }
            set
            {
                if (_Tax == value) return;
                RaisePropertyChanging(nameof(Tax));
                _Tax = value;
                RaisePropertyChanged(nameof(Tax));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Total
        {
            get { return _Total; }
            set
            {
                if (_Total == value) return;
                RaisePropertyChanging(nameof(Total));
                _Total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Paid
        {
            get { return _Paid; }
            set
            {
                if (_Paid == value) return;
                RaisePropertyChanging(nameof(Paid));
                _Paid = value;
                RaisePropertyChanged(nameof(Paid));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal AmountCredited
        {
            get { return _amountCredited; }
            set
            {
                if (_amountCredited == value) return;
                RaisePropertyChanging(nameof(AmountCredited));
                _amountCredited = value;
                RaisePropertyChanged(nameof(AmountCredited));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Due
        {
            get { return _Due; }
            set
            {
                if (_Due == value) return;
                RaisePropertyChanging(nameof(Due));
                _Due = value;
                RaisePropertyChanged(nameof(Due));
                // Due feeds CanMarkAsPaid, so the hook refreshes that flag.
                OnDueChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime InvoiceDate
        {
            get { return _InvoiceDate; }
            set
            {
                if (_InvoiceDate == value) return;
                RaisePropertyChanging(nameof(InvoiceDate));
                _InvoiceDate = value;
                RaisePropertyChanged(nameof(InvoiceDate));
                OnInvoiceDateChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime DueDate
        {
            get { return _DueDate; }
            set
            {
                if (_DueDate == value) return;
                RaisePropertyChanging(nameof(DueDate));
                _DueDate = value;
                RaisePropertyChanged(nameof(DueDate));
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime? RecurringInvoiceOccurrence
        {
            get { return _RecurringInvoiceOccurrence; }
            set
            {
                if (_RecurringInvoiceOccurrence == value) return;
                RaisePropertyChanging(nameof(RecurringInvoiceOccurrence));
                _RecurringInvoiceOccurrence = value;
                RaisePropertyChanged(nameof(RecurringInvoiceOccurrence));
            }
        }

        [JsonProperty]
        [DataMember]
        public int TaxCalculationMethodId
        {
            get { return _TaxCalculationMethodId; }
            set
            {
                if (_TaxCalculationMethodId == value) return;
                RaisePropertyChanging(nameof(TaxCalculationMethodId));
                _TaxCalculationMethodId = value;
                RaisePropertyChanged(nameof(TaxCalculationMethodId));
                // Assigning the id here also rebuilds TaxCalculationMethod and re-taxes every line
                // through OnTaxCalculationMethodIdChanged, unless the entity is detached or being
                // copied.
                OnTaxCalculationMethodIdChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IsTaxExempt
        {
            get { return _IsTaxExempt; }
            set
            {
                if (_IsTaxExempt == value) return;
                RaisePropertyChanging(nameof(IsTaxExempt));
                _IsTaxExempt = value;
                RaisePropertyChanged(nameof(IsTaxExempt));
            }
        }

        [JsonProperty]
        [DataMember]
        [Obsolete]
        public bool IsSentToCustomer
        {
            get { return _IsSentToCustomer; }
            set
            {
                if (_IsSentToCustomer == value) return;
                RaisePropertyChanging(nameof(IsSentToCustomer));
                _IsSentToCustomer = value;
                RaisePropertyChanged(nameof(IsSentToCustomer));
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IsSentToAccountingSoftware
        {
            get { return _IsSentToAccountingSoftware; }
            set
            {
                if (_IsSentToAccountingSoftware == value) return;
                RaisePropertyChanging(nameof(IsSentToAccountingSoftware));
                _IsSentToAccountingSoftware = value;
                RaisePropertyChanged(nameof(IsSentToAccountingSoftware));
                OnIsSentToAccountingSoftwareChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IsFullyPaid
        {
            get { return _IsFullyPaid; }
            set
            {
                if (_IsFullyPaid == value) return;
                RaisePropertyChanging(nameof(IsFullyPaid));
                _IsFullyPaid = value;
                RaisePropertyChanged(nameof(IsFullyPaid));
                OnIsFullyPaidChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public int Status
        {
            get { return _Status; }
            set
            {
                if (_Status == value) return;
                RaisePropertyChanging(nameof(Status));
                _Status = value;
                RaisePropertyChanged(nameof(Status));
                OnStatusChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid PriceGroupId
        {
            get { return _PriceGroupId; }
            set
            {
                if (_PriceGroupId == value) return;
                // Both parents are looked up before the field changes, because the old key is no
                // longer available afterwards. Each parent's "Invoices" collection is then told it
                // is changing and has changed around the assignment, so views bound to either
                // parent refresh. Without a DomainContext both lookups give null and only this
                // entity's events fire.
                Entity oldPriceGroup = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), _PriceGroupId);
                Entity newPriceGroup = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), value);
                RaisePropertyChanging(nameof(PriceGroupId));
                RaisePropertyChanging(nameof(PriceGroup));
                oldPriceGroup?.RaisePropertyChanging("Invoices");
                newPriceGroup?.RaisePropertyChanging("Invoices");
                _PriceGroupId = value;
                RaisePropertyChanged(nameof(PriceGroupId));
                RaisePropertyChanged(nameof(PriceGroup));
                oldPriceGroup?.RaisePropertyChanged("Invoices");
                newPriceGroup?.RaisePropertyChanged("Invoices");
                OnPriceGroupChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid DocumentFormatId
        {
            get { return _DocumentFormatId; }
            set
            {
                if (_DocumentFormatId == value) return;
                Entity oldDocumentFormat = DomainContext?.FindEntityByKey(typeof(DocumentFormatEntity), _DocumentFormatId);
                Entity newDocumentFormat = DomainContext?.FindEntityByKey(typeof(DocumentFormatEntity), value);
                RaisePropertyChanging(nameof(DocumentFormatId));
                RaisePropertyChanging(nameof(DocumentFormat));
                oldDocumentFormat?.RaisePropertyChanging("Invoices");
                newDocumentFormat?.RaisePropertyChanging("Invoices");
                _DocumentFormatId = value;
                RaisePropertyChanged(nameof(DocumentFormatId));
                RaisePropertyChanged(nameof(DocumentFormat));
                oldDocumentFormat?.RaisePropertyChanged("Invoices");
                newDocumentFormat?.RaisePropertyChanged("Invoices");
                OnDocumentFormatChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid CustomerId
        {
            get { return _CustomerId; }
            set
            {
                if (_CustomerId == value) return;
                // Changing the customer sets off OnCustomerChanged, which can in turn reassign the
                // price group, document format, tax method and due date.
                Entity oldCustomer = DomainContext?.FindEntityByKey(typeof(CustomerEntity), _CustomerId);
                Entity newCustomer = DomainContext?.FindEntityByKey(typeof(CustomerEntity), value);
                RaisePropertyChanging(nameof(CustomerId));
                RaisePropertyChanging(nameof(Customer));
                oldCustomer?.RaisePropertyChanging("Invoices");
                newCustomer?.RaisePropertyChanging("Invoices");
                _CustomerId = value;
                RaisePropertyChanged(nameof(CustomerId));
                RaisePropertyChanged(nameof(Customer));
                oldCustomer?.RaisePropertyChanged("Invoices");
                newCustomer?.RaisePropertyChanged("Invoices");
                OnCustomerChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? CustomerLocationId
        {
            get { return _CustomerLocationId; }
            set
            {
                if (_CustomerLocationId == value) return;
                Entity oldCustomerLocation = DomainContext?.FindEntityByKey(typeof(CustomerLocationEntity), _CustomerLocationId);
                Entity newCustomerLocation = DomainContext?.FindEntityByKey(typeof(CustomerLocationEntity), value);
                RaisePropertyChanging(nameof(CustomerLocationId));
                RaisePropertyChanging(nameof(CustomerLocation));
                oldCustomerLocation?.RaisePropertyChanging("Invoices");
                newCustomerLocation?.RaisePropertyChanging("Invoices");
                _CustomerLocationId = value;
                RaisePropertyChanged(nameof(CustomerLocationId));
                RaisePropertyChanged(nameof(CustomerLocation));
                oldCustomerLocation?.RaisePropertyChanged("Invoices");
                newCustomerLocation?.RaisePropertyChanged("Invoices");
                OnCustomerLocationChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? RecurringInvoiceId
        {
            get { return _RecurringInvoiceId; }
            set
            {
                if (_RecurringInvoiceId == value) return;
                // Same parent notification as the other foreign keys, but no follow-up hook runs
                // for a recurring invoice change.
                Entity oldRecurringInvoice = DomainContext?.FindEntityByKey(typeof(RecurringInvoiceEntity), _RecurringInvoiceId);
                Entity newRecurringInvoice = DomainContext?.FindEntityByKey(typeof(RecurringInvoiceEntity), value);
                RaisePropertyChanging(nameof(RecurringInvoiceId));
                RaisePropertyChanging(nameof(RecurringInvoice));
                oldRecurringInvoice?.RaisePropertyChanging("Invoices");
                newRecurringInvoice?.RaisePropertyChanging("Invoices");
                _RecurringInvoiceId = value;
                RaisePropertyChanged(nameof(RecurringInvoiceId));
                RaisePropertyChanged(nameof(RecurringInvoice));
                oldRecurringInvoice?.RaisePropertyChanged("Invoices");
                newRecurringInvoice?.RaisePropertyChanged("Invoices");
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IncludePaymentDetails
        {
            get { return _includePaymentDetails; }
            set
            {
                if (_includePaymentDetails == value) return;
                RaisePropertyChanging(nameof(IncludePaymentDetails));
                _includePaymentDetails = value;
                RaisePropertyChanged(nameof(IncludePaymentDetails));
                OnIncludePaymentDetailsChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IncludeSurcharge
        {
            get { return _includeSurcharge; }
            set
            {
                if (_includeSurcharge == value) return;
                RaisePropertyChanging(nameof(IncludeSurcharge));
                _includeSurcharge = value;
                RaisePropertyChanged(nameof(IncludeSurcharge));
            }
        }

        [JsonProperty]
        [DataMember]
        public int? LastEmailStatus
        {
            get { return _lastEmailStatus; }
            set
            {
                if (_lastEmailStatus == value) return;
                RaisePropertyChanging(nameof(LastEmailStatus));
                _lastEmailStatus = value;
                RaisePropertyChanged(nameof(LastEmailStatus));
            }
        }

        [JsonProperty]
        [DataMember]
        public bool AutomaticReminderEnabled
        {
            get { return _automaticReminderEnabled; }
            set
            {
                if (_automaticReminderEnabled == value) return;
                RaisePropertyChanging(nameof(AutomaticReminderEnabled));
                _automaticReminderEnabled = value;
                RaisePropertyChanged(nameof(AutomaticReminderEnabled));
            }
        }

        [JsonProperty]
        [DataMember]
        public bool CustomerSMSReminderEnabled
        {
            get { return _customerSMSReminderEnabled; }
            set
            {
                if (_customerSMSReminderEnabled == value) return;
                RaisePropertyChanging(nameof(CustomerSMSReminderEnabled));
                _customerSMSReminderEnabled = value;
                RaisePropertyChanged(nameof(CustomerSMSReminderEnabled));
            }
        }

        [JsonProperty]
        [DataMember]
        public int? AccountingIntegrationStatus
        {
            get { return _accountingIntegrationStatus; }
            set
            {
                if (_accountingIntegrationStatus == value) return;
                RaisePropertyChanging(nameof(AccountingIntegrationStatus));
                _accountingIntegrationStatus = value;
                RaisePropertyChanged(nameof(AccountingIntegrationStatus));
                OnAccountingIntegrationStatusChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public string IntegrationReference
        {
            get { return _integrationReference; }
            set
            {
                if (_integrationReference == value) return;
                RaisePropertyChanging(nameof(IntegrationReference));
                _integrationReference = value;
                RaisePropertyChanged(nameof(IntegrationReference));
                OnIntegrationReferenceChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal? CISDeductionRate
        {
            get { return _cisDeductionRate; }
            set
            {
                if (_cisDeductionRate == value) return;
                RaisePropertyChanging(nameof(CISDeductionRate));
                _cisDeductionRate = value;
                RaisePropertyChanged(nameof(CISDeductionRate));
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal? CISTotalDeductionAmount
        {
            get { return _cisDeductionAmount; }
            set
            {
                if (_cisDeductionAmount == value) return;
                RaisePropertyChanging(nameof(CISTotalDeductionAmount));
                _cisDeductionAmount = value;
                RaisePropertyChanged(nameof(CISTotalDeductionAmount));
            }
        }

        [JsonProperty]
        [DataMember]
        public bool DRCEnabled
        {
            get { return _drcEnabled; }
            set
            {
                if (_drcEnabled == value) return;
                RaisePropertyChanging(nameof(DRCEnabled));
                _drcEnabled = value;
                RaisePropertyChanged(nameof(DRCEnabled));
                OnDRCEnabledChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public string Terms
        {
            get { return _terms; }
            set
            {
                if (_terms == value) return;
                RaisePropertyChanging(nameof(Terms));
                _terms = value;
                RaisePropertyChanged(nameof(Terms));
            }
        }

        public PriceGroupEntity PriceGroup
        {
            get
            {
                // Returns null when detached or when the id is the empty Guid, which this property
                // uses to mean "no price group".
                if (DomainContext == null || PriceGroupId == default(Guid))
                    return null;

                return DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), PriceGroupId));
            }
            set
            {
                // The equality check reads the getter, so assigning the entity that is already
                // linked does nothing.
                if (PriceGroup == value)
                    return;

                if (value != null)
                {
                    // Linking across contexts is refused: both this invoice and the assigned
                    // entity must belong to the same DomainContext, or an exception is thrown
                    // before any id changes.
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    PriceGroupId = (Guid)value.Key;
                }
                else
                {
                    // Clearing the link stores the empty Guid, which the getter above treats as no
                    // price group.
                    PriceGroupId = default(Guid);
                }

                RaisePropertyChanged(nameof(PriceGroup));
            }
        }

        public RecurringInvoiceEntity RecurringInvoice
        {
            get
            {
                if (DomainContext == null || !RecurringInvoiceId.HasValue)
                    return null;

                return DomainContext.FindEntityByEntityKey<RecurringInvoiceEntity>(new EntityKey(typeof(RecurringInvoiceEntity), RecurringInvoiceId));
            }
            set
            {
                if (RecurringInvoice == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    RecurringInvoiceId = (Guid?)value.Key;
                }
                else
                {
                    RecurringInvoiceId = default(Guid?);
                }

                RaisePropertyChanged(nameof(RecurringInvoice));
            }
        }

        public CustomerEntity Customer
        {
            get
            {
                if (DomainContext == null || CustomerId == default(Guid))
                    return null;

                return DomainContext.FindEntityByEntityKey<CustomerEntity>(new EntityKey(typeof(CustomerEntity), CustomerId));
            }
            set
            {
                if (Customer == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    CustomerId = (Guid)value.Key;
                }
                else
                {
                    CustomerId = default(Guid);
                }

                RaisePropertyChanged(nameof(Customer));
            }
        }

        public DocumentFormatEntity DocumentFormat
        {
            get
            {
                if (DomainContext == null || DocumentFormatId == default(Guid))
                    return null;

                return DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), DocumentFormatId));
            }
            set
            {
                if (DocumentFormat == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    DocumentFormatId = (Guid)value.Key;
                }
                else
                {
                    DocumentFormatId = default(Guid);
                }

                RaisePropertyChanged(nameof(DocumentFormat));
                // The id setter has already run the document-format defaults when the id changed;
                // this line runs them again after the navigation change event.
                OnDocumentFormatChanged();
            }
        }

        public CustomerLocationEntity CustomerLocation
        {
            get
            {
                if (DomainContext == null || !CustomerLocationId.HasValue)
                    return null;

                return DomainContext.FindEntityByEntityKey<CustomerLocationEntity>(new EntityKey(typeof(CustomerLocationEntity), CustomerLocationId));
            }
            set
            {
                if (CustomerLocation == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    CustomerLocationId = (Guid?)value.Key;
                }
                else
                {
                    CustomerLocationId = default(Guid?);
                }

                RaisePropertyChanged(nameof(CustomerLocation));
            }
        }

        public IEnumerable<InvoiceJobEntity> InvoiceJobs
        {
            get
            {
                List<InvoiceJobEntity> invoiceJobs = new List<InvoiceJobEntity>();
                // Each read scans the whole entity set and builds a new list, so the cost grows
                // with the size of the set, and callers that read it several times pay for each
                // scan. DomainContext must be set, because it is dereferenced without a check.
                foreach (InvoiceJobEntity invoiceJob in DomainContext.GetEntitySet<InvoiceJobEntity>())
                {
                    if (invoiceJob.InvoiceId == (Guid)Key)
                        invoiceJobs.Add(invoiceJob);
                }
                return invoiceJobs;
            }
        }

        public IEnumerable<InvoiceLineEntity> InvoiceLines
        {
            get
            {
                List<InvoiceLineEntity> invoiceLines = new List<InvoiceLineEntity>();
                foreach (InvoiceLineEntity invoiceLine in DomainContext.GetEntitySet<InvoiceLineEntity>())
                {
                    if (invoiceLine.InvoiceId == (Guid)Key)
                        invoiceLines.Add(invoiceLine);
                }
                IEnumerable<InvoiceLineEntity> sortedInvoiceLines = invoiceLines;
                // The sort hook swaps the filtered list for an ordered sequence; OrderBy is
                // deferred, so the ordering runs each time the result is enumerated.
                OnSortInvoiceLines(invoiceLines, ref sortedInvoiceLines);
                return sortedInvoiceLines;
            }
        }

        public IEnumerable<InvoicePaymentEntity> InvoicePayments
        {
            get
            {
                List<InvoicePaymentEntity> invoicePayments = new List<InvoicePaymentEntity>();
                foreach (InvoicePaymentEntity invoicePayment in DomainContext.GetEntitySet<InvoicePaymentEntity>())
                {
                    if (invoicePayment.InvoiceId == (Guid)Key)
                        invoicePayments.Add(invoicePayment);
                }
                IEnumerable<InvoicePaymentEntity> sortedInvoicePayments = invoicePayments;
                OnSortInvoicePayments(invoicePayments, ref sortedInvoicePayments);
                return sortedInvoicePayments;
            }
        }

        public IEnumerable<InvoiceCreditNoteAllocationEntity> InvoiceCreditNoteAllocations
        {
            get
            {
                List<InvoiceCreditNoteAllocationEntity> allocations = new List<InvoiceCreditNoteAllocationEntity>();
                foreach (InvoiceCreditNoteAllocationEntity allocation in DomainContext.GetEntitySet<InvoiceCreditNoteAllocationEntity>())
                {
                    if (allocation.InvoiceId == (Guid)Key)
                        allocations.Add(allocation);
                }
                IEnumerable<InvoiceCreditNoteAllocationEntity> sortedAllocations = allocations;
                OnSortInvoiceCreditNoteAllocations(allocations, ref sortedAllocations);
                return sortedAllocations;
            }
        }

        public IEnumerable<InvoiceTaxTotalEntity> InvoiceTaxTotals
        {
            get
            {
                List<InvoiceTaxTotalEntity> taxTotals = new List<InvoiceTaxTotalEntity>();
                foreach (InvoiceTaxTotalEntity taxTotal in DomainContext.GetEntitySet<InvoiceTaxTotalEntity>())
                {
                    if (taxTotal.InvoiceId == (Guid)Key)
                        taxTotals.Add(taxTotal);
                }
                IEnumerable<InvoiceTaxTotalEntity> sortedTaxTotals = taxTotals;
                OnSortInvoiceTaxTotals(taxTotals, ref sortedTaxTotals);
                return sortedTaxTotals;
            }
        }

        public IEnumerable<JobMiscCostEntity> JobMiscCosts
        {
            get
            {
                List<JobMiscCostEntity> jobMiscCosts = new List<JobMiscCostEntity>();
                foreach (JobMiscCostEntity jobMiscCost in DomainContext.GetEntitySet<JobMiscCostEntity>())
                {
                    // Here the child's InvoiceId is nullable, so children whose InvoiceId is null
                    // never match.
                    if (jobMiscCost.InvoiceId == (Guid?)Key)
                        jobMiscCosts.Add(jobMiscCost);
                }
                return jobMiscCosts;
            }
        }

        public IEnumerable<JobProductEntity> JobProducts
        {
            get
            {
                List<JobProductEntity> jobProducts = new List<JobProductEntity>();
                foreach (JobProductEntity jobProduct in DomainContext.GetEntitySet<JobProductEntity>())
                {
                    if (jobProduct.InvoiceId == (Guid?)Key)
                        jobProducts.Add(jobProduct);
                }
                return jobProducts;
            }
        }

        public IEnumerable<TimesheetEntryEntity> TimesheetEntries
        {
            get
            {
                List<TimesheetEntryEntity> timesheetEntries = new List<TimesheetEntryEntity>();
                foreach (TimesheetEntryEntity timesheetEntry in DomainContext.GetEntitySet<TimesheetEntryEntity>())
                {
                    if (timesheetEntry.InvoiceId == (Guid?)Key)
                        timesheetEntries.Add(timesheetEntry);
                }
                return timesheetEntries;
            }
        }

        public IEnumerable<InvoiceNoteEntity> InvoiceNotes
        {
            get
            {
                List<InvoiceNoteEntity> invoiceNotes = new List<InvoiceNoteEntity>();
                foreach (InvoiceNoteEntity invoiceNote in DomainContext.GetEntitySet<InvoiceNoteEntity>())
                {
                    if (invoiceNote.InvoiceId == (Guid)Key)
                        invoiceNotes.Add(invoiceNote);
                }
                IEnumerable<InvoiceNoteEntity> sortedInvoiceNotes = invoiceNotes;
                OnSortInvoiceNotes(invoiceNotes, ref sortedInvoiceNotes);
                return sortedInvoiceNotes;
            }
        }

        public IEnumerable<InvoiceNoteAttachmentEntity> InvoiceNoteAttachments
        {
            get
            {
                List<InvoiceNoteAttachmentEntity> attachments = new List<InvoiceNoteAttachmentEntity>();
                foreach (InvoiceNoteAttachmentEntity attachment in DomainContext.GetEntitySet<InvoiceNoteAttachmentEntity>())
                {
                    if (attachment.InvoiceId == (Guid)Key)
                        attachments.Add(attachment);
                }
                return attachments;
            }
        }

        public IEnumerable<ScheduleItemEntity> ScheduleItems
        {
            get
            {
                List<ScheduleItemEntity> scheduleItems = new List<ScheduleItemEntity>();
                foreach (ScheduleItemEntity scheduleItem in DomainContext.GetEntitySet<ScheduleItemEntity>())
                {
                    if (scheduleItem.InvoiceId == (Guid?)Key)
                        scheduleItems.Add(scheduleItem);
                }
                return scheduleItems;
            }
        }

        /// <summary>
        /// Uses the backing fields directly so that each parent's Invoices collection is notified
        /// for the ids currently stored. A null nullable id is passed through as null.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _PriceGroupId, typeof(PriceGroupEntity), "Invoices");
            RaiseParentCollectionChanged(context, _DocumentFormatId, typeof(DocumentFormatEntity), "Invoices");
            RaiseParentCollectionChanged(context, _CustomerId, typeof(CustomerEntity), "Invoices");
            RaiseParentCollectionChanged(context, _CustomerLocationId, typeof(CustomerLocationEntity), "Invoices");
            RaiseParentCollectionChanged(context, _RecurringInvoiceId, typeof(RecurringInvoiceEntity), "Invoices");
        }

        /// <summary>
        /// Keeps Description as a plain-text copy of FormattedDescription. The copy goes one way
        /// only: setting Description does not change FormattedDescription.
        /// </summary>
        private void OnFormattedDescriptionChanged()
        {
            Description = HtmlConverter.ConvertToPlainText(FormattedDescription);
        }

        private void OnDueChanged()
        {
            RaisePropertyChanged(nameof(CanMarkAsPaid));
        }

        private void OnInvoiceDateChanged()
        {
            // Only unsaved (Added) invoices get a recalculated due date; changing the date of an
            // existing invoice leaves DueDate alone.
            if (EntityState == EntityState.Added)
            {
                SetDueDateForNewInvoice();
            }
        }

        private void OnTaxCalculationMethodIdChanged()
        {
            // Skipped while detached or during a copy, so loading or cloning an invoice does not
            // re-tax its lines.
            if (DomainContext == null || InCopyOperation)
                return;

            // The TaxCalculationMethod setter writes the id back; because it equals the current
            // id, the id setter returns at its equality check and nothing recurses.
            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

            // The no-tax method moves every line to no tax; any other method moves every line to
            // the default tax. Both paths end with one CalcTotals.
            if (TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
            {
                SetToNoTax();
            }
            else
            {
                SetToDefaultTax();
            }

            // Runs after the lines are re-taxed, so the helper derives the selected method from
            // the updated invoice.
            SelectedTaxCalculationMethod = TaxCalculationMethodHelper.GetSelectedTaxCalculation(this);
            RaisePropertyChanged(nameof(HasNoTax));
        }

        private void OnIsSentToAccountingSoftwareChanged()
        {
            RaisePropertyChanged(nameof(StatusCaption));
            RaisePropertyChanged(nameof(InvoiceNumberAndStatusCaption));
            RaisePropertyChanged(nameof(CanMarkAsPaid));
            // Reuses the integration-status hook to refresh CanUpdate, CanUpdateNotes and the
            // payment flags, which also depend on IsSentToAccountingSoftware.
            OnAccountingIntegrationStatusChanged();
        }

        private void OnIsFullyPaidChanged()
        {
            RaisePropertyChanged(nameof(StatusCaption));
            RaisePropertyChanged(nameof(StatusBadge));
            RaisePropertyChanged(nameof(InvoiceNumberAndStatusCaption));
            // IsFullyPaid feeds CanTryAddPayments, so the payment flags are re-raised as well.
            RaisePaymentUpdates();
        }

        private void OnStatusChanged()
        {
            RaisePropertyChanged(nameof(StatusCaption));
            RaisePropertyChanged(nameof(StatusBadge));
            RaisePropertyChanged(nameof(InvoiceNumberAndStatusCaption));
            RaisePropertyChanged(nameof(CanUpdate));
            RaisePropertyChanged(nameof(CanUpdateNotes));
            RaisePropertyChanged(nameof(IsNotCancelledAndNotApprovedFullyPaid));
            RaisePropertyChanged(nameof(AllowModifyCreditCardToggle));
            RaisePropertyChanged(nameof(AllowModifyPaymentReminderEmailToggle));
            RaisePropertyChanged(nameof(AllowModifyPaymentReminderSmsToggle));
            RaisePropertyChanged(nameof(CanMarkAsPaid));
            RaisePaymentUpdates();

            // UpdateTotalItems reads InvoiceTaxTotals, which needs a DomainContext, so it is
            // skipped while the entity is detached. Status decides whether the Paid, Credited and
            // Due rows are shown.
            if (DomainContext != null)
            {
                UpdateTotalItems();
            }

            // Raised last, after every dependent property has been notified; the event args are
            // always null.
            StatusChanged?.Invoke(this, null);
        }

        private void OnPriceGroupChanged()
        {
            // Price refresh only happens for an attached, non-copying invoice that has a price
            // group and at least one line. In that case the user is told about the change before
            // every line's unit price is refreshed and the totals recalculated.
            if (DomainContext == null || InCopyOperation)
                return;

            if (PriceGroup == null)
                return;

            if (InvoiceLines.Count() == 0)
                return;

            string message = string.Format(AppStrings.PriceGroupChangeMessage, PriceGroup.Description);
            ServiceManager.UserInterfaceService.Alert(AppStrings.Information, message);
            RefreshPrices();
        }

        private void OnCustomerChanged()
        {
            // A detached or copying invoice skips both the notifications and the defaults cascade
            // below.
            if (DomainContext == null || InCopyOperation)
                return;

            RaisePropertyChanged(nameof(CustomerAndCustomerLocationCaption));
            RaisePropertyChanged(nameof(CustomerContactName));
            RaisePropertyChanged(nameof(CustomerEmail));
            RaisePropertyChanged(nameof(CustomerCallingPhoneNumber));
            RaisePropertyChanged(nameof(CustomerMobileNumber));
            RaisePropertyChanged(nameof(CustomerLocationAddress));
            RaisePropertyChanged(nameof(HasCustomer));

            // Removing the customer also clears the location and stops there, so no defaults are
            // copied and ContactChanged is not raised.
            if (Customer == null)
            {
                CustomerLocation = null;
                return;
            }

            // Each assignment below goes through its own setter and hook. A new price group can
            // alert the user and refresh prices, and a new document format resets the payment and
            // reminder defaults.
            if (PriceGroup != Customer.PriceGroup)
            {
                PriceGroup = Customer.PriceGroup;
            }

            if (DocumentFormat != Customer.DocumentFormat)
            {
                DocumentFormat = Customer.DocumentFormat;
            }

            // CalcTotals is called explicitly after the tax method changes, on top of the
            // recalculation done by the tax-method hook.
            if (TaxCalculationMethodId != Customer.TaxCalculationMethodId)
            {
                TaxCalculationMethodId = Customer.TaxCalculationMethodId;
                CalcTotals();
            }

            // The due date is recomputed after the customer switch so that the customer's own
            // schedule applies to a new invoice.
            if (EntityState == EntityState.Added)
            {
                SetDueDateForNewInvoice();
            }

            ContactChanged?.Invoke(this, null);
        }

        private void OnDocumentFormatChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            // Order matters: IncludeSurcharge is set first, then setting IncludePaymentDetails may
            // run OnIncludePaymentDetailsChanged, which overwrites IncludeSurcharge with the
            // payment-details value. For example, with a surcharge default of true, a payment
            // default of false and IncludePaymentDetails previously true, the final
            // IncludeSurcharge is false.
            IncludeSurcharge = DocumentFormat?.CreditCardPaymentsDefaultSurcharge ?? false;
            IncludePaymentDetails = DocumentFormat?.CreditCardPaymentsDefault ?? false;
            // Reminders are switched on only when the feature service reports email reminders
            // available and the format's default is on; a null format gives false.
            AutomaticReminderEnabled = AppContext.GetService<IFeatureAccessService>().IsInvoicePaymentEmailRemindersAvailable()
                                       && (DocumentFormat?.InvoicePaymentRemindersDefault ?? false);

            // An empty or missing footer leaves the existing Terms untouched instead of clearing
            // them.
            if (!string.IsNullOrEmpty(DocumentFormat?.InvoiceFooter))
            {
                Terms = DocumentFormat.InvoiceFooter;
            }
        }

        private void OnCustomerLocationChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            RaisePropertyChanged(nameof(CustomerAndCustomerLocationCaption));
            RaisePropertyChanged(nameof(CustomerLocationAddress));
        }

        private void OnIncludePaymentDetailsChanged()
        {
            if (DomainContext == null || InCopyOperation)
                return;

            // The surcharge follows the payment-details toggle, whichever way it goes, while the
            // invoice is attached and not being copied.
            IncludeSurcharge = IncludePaymentDetails;
        }

        private void OnAccountingIntegrationStatusChanged()
        {
            RaisePropertyChanged(nameof(CanUpdate));
            RaisePropertyChanged(nameof(CanUpdateNotes));
            RaisePaymentUpdates();
        }

        private void OnIntegrationReferenceChanged()
        {
            RaisePropertyChanged(nameof(CanUpdate));
            RaisePropertyChanged(nameof(CanUpdateNotes));
            RaisePaymentUpdates();
        }

        private void OnDRCEnabledChanged()
        {
            RaisePropertyChanged(nameof(SelectedTaxCalculationMethod));
        }

        private void OnSortInvoiceLines(IEnumerable<InvoiceLineEntity> invoiceLines, ref IEnumerable<InvoiceLineEntity> sortedInvoiceLines)
        {
            // The ordering hooks below return deferred OrderBy queries over the filtered snapshot,
            // so ties keep the set's scan order.
            sortedInvoiceLines = invoiceLines.OrderBy(il => il.SortOrder);
        }

        private void OnSortInvoicePayments(IEnumerable<InvoicePaymentEntity> invoicePayments, ref IEnumerable<InvoicePaymentEntity> sortedInvoicePayments)
        {
            sortedInvoicePayments = invoicePayments.OrderBy(ip => ip.PaymentDate);
        }

        private void OnSortInvoiceCreditNoteAllocations(IEnumerable<InvoiceCreditNoteAllocationEntity> invoiceCreditNoteAllocations, ref IEnumerable<InvoiceCreditNoteAllocationEntity> sortedInvoiceCreditNoteAllocations)
        {
            sortedInvoiceCreditNoteAllocations = invoiceCreditNoteAllocations.OrderBy(cn => cn.CreditNoteDate);
        }

        private void OnSortInvoiceTaxTotals(IEnumerable<InvoiceTaxTotalEntity> invoiceTaxTotals, ref IEnumerable<InvoiceTaxTotalEntity> sortedInvoiceTaxTotals)
        {
            sortedInvoiceTaxTotals = invoiceTaxTotals.OrderBy(tt => tt.Description);
        }

        private void OnSortInvoiceNotes(IEnumerable<InvoiceNoteEntity> invoiceNotes, ref IEnumerable<InvoiceNoteEntity> sortedInvoiceNotes)
        {
            // Notes created at the same moment are ordered by their text, so the order does not
            // depend on scan order.
            sortedInvoiceNotes = invoiceNotes.OrderBy(ivn => ivn.CreatedOn).ThenBy(ivn => ivn.Note);
        }

        /// <summary>
        /// Raised by OnStatusChanged after all the status-dependent notifications.
        /// </summary>
        public event EventHandler StatusChanged;

        public event EventHandler ContactChanged;

        public IContact Contact
        {
            get
            {
                return Customer;
            }
            set
            {
                // Assigning a contact that is not a CustomerEntity becomes null and so clears the
                // customer.
                Customer = (value as CustomerEntity);
            }
        }

        public IEnumerable<IInvoiceLineItem> LineItems
        {
            get
            {
                return InvoiceLines;
            }
        }

        public override bool CanUpdate
        {
            get
            {
                // With two-way sync the rule is: drafts are editable; approved invoices are
                // editable only in edit mode, and not at all if they were sent to the accounting
                // package but have no integration status yet; every other status is read-only.
                // Without two-way sync only unsent drafts are editable.
                if (IsTwoWaySyncCompliantInvoice())
                {
                    if (Status == InvoiceStatus.Draft)
                    {
                        return true;
                    }

                    if (Status == InvoiceStatus.Approved)
                    {
                        if (IsSentToAccountingSoftware)
                        {
                            if (!AccountingIntegrationStatus.HasValue)
                                return false;
                        }

                        return IsEditMode;
                    }

                    return false;
                }

                return Status == InvoiceStatus.Draft && !IsSentToAccountingSoftware;
            }
        }

        public bool CanViewPayments
        {
            // Only a synced draft without any payment or credit-note allocation hides payments;
            // every other invoice shows them.
            get { return !IsTwoWaySyncCompliantInvoice() || (Status != InvoiceStatus.Draft || HasPayments); }
        }

        public bool CanViewCreditNotes
        {
            get
            {
                // Reads the allocation collection twice, and each read scans the entity set; the
                // flag is true when at least one allocation points at this invoice.
                return InvoiceCreditNoteAllocations != null && InvoiceCreditNoteAllocations.Any();
            }
        }

        public bool CanUpdateInvoicePayment
        {
            get { return Status != InvoiceStatus.Cancelled && !IsSentToAccountingSoftware; }
        }

        public bool CanUpdatePayments
        {
            get
            {
                // Synced invoices allow payment edits in any status but Cancelled, even after they
                // are sent; others defer to CanUpdateInvoicePayment.
                if (IsTwoWaySyncCompliantInvoice())
                {
                    return Status != InvoiceStatus.Cancelled;
                }

                return CanUpdateInvoicePayment;
            }
        }

        public bool CanTryAddPayments
        {
            get
            {
                if (IsTwoWaySyncCompliantInvoice())
                {
                    // For synced invoices, adding a payment also needs the invoice not to be fully
                    // paid; ShowNoPaymentCaptionVisible is the inverse of this flag.
                    return Status != InvoiceStatus.Cancelled && !IsFullyPaid;
                }

                return CanUpdateInvoicePayment;
            }
        }

        public bool ShowNoPaymentCaptionVisible
        {
            get { return !CanTryAddPayments; }
        }

        public bool CanUpdateNotes
        {
            get
            {
                // Cancelled blocks notes in all cases; synced invoices otherwise always allow
                // them, and unsynced ones only until sent to the accounting package.
                if (Status == InvoiceStatus.Cancelled)
                {
                    return false;
                }

                if (IsTwoWaySyncCompliantInvoice())
                {
                    return true;
                }

                return !IsSentToAccountingSoftware;
            }
        }

        public bool HasPayments
        {
            // Counts both payments and credit-note allocations, so a credit alone makes this true.
            get { return InvoicePayments.Any() || InvoiceCreditNoteAllocations.Any(); }
        }

        public bool HasNoTax
        {
            get { return TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax; }
        }

        public bool IsNotCancelledAndNotApprovedFullyPaid
        {
            get
            {
                // True for drafts and for unpaid approved invoices, and false for cancelled or
                // fully paid approved ones; it gates the three toggle flags below.
                return Status != InvoiceStatus.Cancelled && !(Status == InvoiceStatus.Approved && IsFullyPaid);
            }
        }

        public bool AllowModifyCreditCardToggle
        {
            get { return IsNotCancelledAndNotApprovedFullyPaid && AppContext.GetService<IFeatureAccessService>().IsStripePaymentsEnabled(); }
        }

        public bool AllowModifyPaymentReminderEmailToggle
        {
            get { return IsNotCancelledAndNotApprovedFullyPaid && AppContext.GetService<IFeatureAccessService>().IsInvoicePaymentEmailRemindersAvailable(); }
        }

        public bool AllowModifyPaymentReminderSmsToggle
        {
            get { return IsNotCancelledAndNotApprovedFullyPaid && AppContext.GetService<IFeatureAccessService>().IsInvoicePaymentSmsRemindersAvailable(); }
        }

        public bool CanMarkAsPaid
        {
            get
            {
                // Needs an approved invoice with a positive balance. An invoice that was sent to
                // the accounting package qualifies only under two-way sync.
                return Status == InvoiceStatus.Approved && Due > 0 && (IsTwoWaySyncCompliantInvoice() || !IsSentToAccountingSoftware);
            }
        }

        public void MarkAsPaid()
        {
            // Creates the payment through InvoicePaymentEntity.New and then notifies that the
            // payment collection changed; recalculating totals is left to that call or the caller.
            InvoicePaymentEntity.New(this, true);
            RaisePropertyChanged(nameof(InvoicePayments));
        }

        public void DeleteAllPayments()
        {
            // ToList fixes the payment list before any removal, so the removals cannot disturb the
            // enumeration; totals are recalculated once after all removals.
            foreach (InvoicePaymentEntity payment in InvoicePayments.ToList())
            {
                MellatraDomainContext.Default.InvoicePayments.Remove(payment);
            }

            CalcTotals();
            RaisePropertyChanged(nameof(InvoicePayments));
        }

        [JsonProperty]
        [DataMember]
        public InvoiceType? InvoiceTypeId
        {
            get { return _invoiceTypeId; }
            set
            {
                _invoiceTypeId = value;
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? EstimateId
        {
            get { return _estimateId; }
            set
            {
                if (_estimateId == value) return;
                RaisePropertyChanging(nameof(EstimateId));
                _estimateId = value;
                RaisePropertyChanged(nameof(EstimateId));
            }
        }

        public EstimateEntity Estimate
        {
            get
            {
                if (EstimateId.HasValue)
                {
                    // Scans the estimate set for a matching id and gives null if none is found;
                    // DomainContext must be set when EstimateId has a value.
                    return DomainContext.GetEntitySet<EstimateEntity>().FirstOrDefault(estimate => estimate.Id == EstimateId);
                }
                return null;
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal? AmountCopiedFromEstimate
        {
            get { return _amountCopiedFromEstimate; }
            set
            {
                if (_amountCopiedFromEstimate == value) return;
                // Raises only the changed event, with no changing event before it.
                _amountCopiedFromEstimate = value;
                RaisePropertyChanged(nameof(AmountCopiedFromEstimate));
            }
        }

        public string InvoiceTypeDescription => GetInvoiceTypeDescription();

        public TaxCalculationMethod TaxCalculationMethod
        {
            get { return _taxCalculationMethod; }
            set
            {
                if (_taxCalculationMethod == value)
                    return;

                _taxCalculationMethod = value;

                // A null method stores id 0; otherwise the id follows the object. The id setter
                // then runs its hook unless the id is unchanged.
                if (value == null)
                {
                    TaxCalculationMethodId = 0;
                }
                else
                {
                    TaxCalculationMethodId = value.Id;
                }

                RaisePropertyChanged(nameof(TaxCalculationMethod));
            }
        }

        public bool IsEditMode
        {
            get
            {
                // The getter enforces that edit mode exists only for approved invoices: reading it
                // on any other status clears the stored flag without raising a change event.
                if (Status != InvoiceStatus.Approved)
                {
                    _isEditMode = false;
                }

                return _isEditMode;
            }
            set
            {
                if (_isEditMode == value)
                    return;

                _isEditMode = value;
                RaisePropertyChanged(nameof(IsEditMode));
                // CanUpdate and the payment flags read IsEditMode, so they are re-raised after it
                // changes.
                RaisePaymentUpdates();
                RaisePropertyChanged(nameof(CanUpdate));
            }
        }

        public string StatusCaption
        {
            get
            {
                // Being sent to the accounting package overrides every status caption.
                if (IsSentToAccountingSoftware)
                {
                    return String.Format(AppStrings.SentToAccountingSoftware, AccountingSoftwareManager.GetAccountingSoftwareName());
                }
                else if (Status == InvoiceStatus.Draft)
                {
                    return AppStrings.Draft;
                }
                else if (Status == InvoiceStatus.Approved)
                {
                    DateTime today = AppContext.Current.GetToday();

                    if (IsFullyPaid)
                    {
                        return AppStrings.Paid;
                    }
                    else if (DueDate < today)
                    {
                        // The comparison is strict, so an invoice due today still reads Unpaid and
                        // becomes Overdue the day after.
                        return AppStrings.Overdue;
                    }
                    else
                    {
                        return AppStrings.Unpaid;
                    }
                }
                else if (Status == InvoiceStatus.Cancelled)
                {
                    return AppStrings.Cancelled;
                }

                // Any status other than Draft, Approved or Cancelled gives an empty caption.
                return "";
            }
        }

        public string InvoiceNumberAndStatusCaption
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.Append(InvoiceNumber);

                // An invoice still carrying the temporary number shows the number alone, without a
                // status caption.
                if (InvoiceNumber != TempInvoiceNumber.Value)
                {
                    sb.Append($" {StatusCaption}");
                }

                return sb.ToString();
            }
        }

        public string JobsCaption
        {
            get
            {
                IEnumerable<InvoiceJobEntity> invoiceJobs = this.InvoiceJobs;

                // No jobs gives an empty string; otherwise the job numbers are joined with ", " in
                // scan order, for example "J1, J2".
                if (invoiceJobs.Count() == 0)
                    return "";

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                foreach (InvoiceJobEntity invoiceJob in invoiceJobs)
                {
                    if (sb.Length != 0)
                        sb.Append(", ");

                    sb.Append(invoiceJob.Job.JobNumber);
                }

                return sb.ToString();
            }
        }

        public IEnumerable<TotalItem> TotalItems
        {
            get
            {
                // Built on first read, and after that kept current by UpdateTotalItems.
                if (_totalItems == null)
                {
                    UpdateTotalItems();
                }
                return _totalItems;
            }
        }

        public string CustomerAndCustomerLocationCaption
        {
            get
            {
                if (Customer == null)
                    return null;

                if (CustomerLocation == null)
                    return Customer.CustomerName;

                // Both parts present give, for example, "Acme - Head Office"; without a location
                // the customer name is returned alone.
                return Customer.CustomerName + " - " + CustomerLocation.LocationName;
            }
        }

        public TaxCalculationMethod SelectedTaxCalculationMethod
        {
            get { return _selectedTaxCalculationMethod; }
            set
            {
                if (_selectedTaxCalculationMethod == value)
                    return;

                RaisePropertyChanging(nameof(SelectedTaxCalculationMethod));
                _selectedTaxCalculationMethod = value;

                // The helper runs after the field is stored and before the changed event, so it
                // acts on the new selection.
                TaxCalculationMethodHelper.OnSelectedTaxCalculationIdChanged(this);
                RaisePropertyChanged(nameof(SelectedTaxCalculationMethod));
            }
        }

        /// <summary>
        /// Either the customer's DRC flag or the invoice's own flag enables it, but only if the
        /// accounting package supports domestic reverse charge.
        /// </summary>
        public bool IsInvoiceDRCEnabled => (Customer?.DRCEnabled == true || DRCEnabled) && AccountingSoftwareManager.SupportDomesticReverseCharge();
        public bool ApproveAfterPaymentAdded => AppContext.Current.SystemOptions.InvoiceTwoWaySyncActivated && Status == InvoiceStatus.Draft;

        private void RaisePaymentUpdates()
        {
            // Detached entities skip these notifications.
            if (DomainContext == null)
            {
                return;
            }

            RaisePropertyChanged(nameof(CanViewPayments));
            RaisePropertyChanged(nameof(CanTryAddPayments));
            RaisePropertyChanged(nameof(CanUpdatePayments));
            RaisePropertyChanged(nameof(ShowNoPaymentCaptionVisible));
        }

        public void CalcTaxTotals()
        {
            // Suspended totals leave the existing tax rows untouched.
            if (_suspendCalcTotalCount != 0)
                return;

            List<InvoiceTaxTotalEntity> newTaxTotals = new List<InvoiceTaxTotalEntity>();

            // A row for the default rate is always seeded, so an invoice with no taxed lines still
            // has a default tax row. Under the no-tax method this is the system's no-tax rate.
            TaxRateEntity defaultTaxRate = GetDefaultTaxRate(null);
            InvoiceTaxTotalEntity defaultTaxTotal = CreateTaxTotal(defaultTaxRate.Description, defaultTaxRate.Rate);
            newTaxTotals.Add(defaultTaxTotal);

            foreach (InvoiceLineEntity invoiceLine in InvoiceLines)
            {
                // Lines without a tax rate description add to no row.
                if (String.IsNullOrEmpty(invoiceLine.TaxRateDescription))
                    continue;                

                InvoiceTaxTotalEntity taxTotal = FindOrAddInvoiceTaxTotal(newTaxTotals, invoiceLine.TaxRateDescription, invoiceLine.TaxRatePercentage);
                // Lines are grouped by the exact description and rate pair. For example, two lines
                // of 100 and 50 at "Standard" 20 give one row with Amount 150; the same
                // description at 5 would be a separate row.
                taxTotal.Amount += invoiceLine.Amount;
            }

            foreach (InvoiceTaxTotalEntity taxTotal in newTaxTotals)
            {
                // Each row's tax Total is computed after all line amounts have been summed into
                // it.
                taxTotal.Total = CalcTotalForTaxTotal(taxTotal);
            }
            
            // The DRC row uses rate -1 so that it never matches a normal rate row. Its Amount is
            // the sum of every other row's tax and its Total is the negative of that sum: other
            // rows totalling 20 give Amount 20 and Total -20, which cancels the tax in CalcTotals.
            if (DRCEnabled)
            {
                string drcTaxRateDescription = AppStrings.DomesticReverseChargeTaxRateDescription;
                InvoiceTaxTotalEntity taxTotal = FindOrAddInvoiceTaxTotal(newTaxTotals, drcTaxRateDescription, -1);
                decimal drcAmount = newTaxTotals.Where(tt => !tt.IsDomesticReverseChargeTaxTotal).Sum(tt => tt.Total);
                taxTotal.IsDomesticReverseChargeTaxTotal = true;
                taxTotal.Amount = drcAmount;
                taxTotal.Total = -drcAmount;
            }

            // Stored rows whose description and rate pair no longer appears in the working list
            // are removed from the default domain context. ToList copies the matches first,
            // because removal changes the set being filtered.
            foreach (InvoiceTaxTotalEntity taxTotal in InvoiceTaxTotals.Where(tt => FindInvoiceTaxTotal(newTaxTotals, tt.Description, tt.Rate) == null).ToList())
            {
                if (taxTotal != defaultTaxTotal)
                    MellatraDomainContext.Default.InvoiceTaxTotals.Remove(taxTotal);
            }

            foreach (InvoiceTaxTotalEntity newTaxTotal in newTaxTotals)
            {
                // This picks the IEnumerable overload, which creates missing rows in the default
                // domain context and links them to this invoice. The working list above used the
                // List overload, which only adds to memory.
                InvoiceTaxTotalEntity taxTotal = FindOrAddInvoiceTaxTotal(InvoiceTaxTotals, newTaxTotal.Description, newTaxTotal.Rate);
                taxTotal.Amount = newTaxTotal.Amount;
                taxTotal.Total = newTaxTotal.Total;
                taxTotal.IsDomesticReverseChargeTaxTotal = newTaxTotal.IsDomesticReverseChargeTaxTotal;
                taxTotal.UpdateTotalCaption();
            }

            RaisePropertyChanged(nameof(InvoiceTaxTotals));
        }

        private decimal CalcTotalForTaxTotal(InvoiceTaxTotalEntity taxTotal)
        {
            var calculatedTax = default(decimal);
            // When the system option is on, the row's tax is the sum of the Tax values already on
            // the matching lines. Otherwise TaxHelper computes the tax once from the row's summed
            // Amount, its rate and the invoice's tax method.
            if (AppContext.Current.SystemOptions.CalcaulteTaxOnLineItems)
            {
                foreach (var invoiceLine in InvoiceLines)
                {
                    if (invoiceLine.TaxRateDescription == taxTotal.Description 
                            && invoiceLine.TaxRatePercentage == taxTotal.Rate)
                    {
                        calculatedTax += invoiceLine.Tax;
                    }
                }
            }
            else
            {
                calculatedTax = TaxHelper.CalculateTax(taxTotal.Amount, taxTotal.Rate, TaxCalculationMethodId);
            }

            return calculatedTax;
        }

        /// <summary>
        /// Overload for the in-memory working list: a missing row is created and appended to the
        /// list only, and nothing is added to a context.
        /// </summary>
        private InvoiceTaxTotalEntity FindOrAddInvoiceTaxTotal(List<InvoiceTaxTotalEntity> taxTotals, string? taxDescription, decimal taxRatePercentage)
        {
            InvoiceTaxTotalEntity taxTotal = FindInvoiceTaxTotal(taxTotals, taxDescription, taxRatePercentage);
            if (taxTotal == null)
            {
                taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);
                taxTotals.Add(taxTotal);
            }
            return taxTotal;
        }

        /// <summary>
        /// Overload for the stored rows: a missing row is created, added to the default domain
        /// context and given this invoice as parent.
        /// </summary>
        private InvoiceTaxTotalEntity FindOrAddInvoiceTaxTotal(IEnumerable<InvoiceTaxTotalEntity> taxTotals, string? taxDescription, decimal taxRatePercentage)
        {
            InvoiceTaxTotalEntity taxTotal = FindInvoiceTaxTotal(taxTotals, taxDescription, taxRatePercentage);
            if (taxTotal == null)
            {
                taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);
                MellatraDomainContext.Default.InvoiceTaxTotals.Add(taxTotal);
                taxTotal.Invoice = this;
            }
            return taxTotal;
        }

        private InvoiceTaxTotalEntity CreateTaxTotal(string? taxDescription, decimal taxRatePercentage)
        {
            return new InvoiceTaxTotalEntity()
            {
                Id = Guid.NewGuid(),
                Description = taxDescription,
                Rate = taxRatePercentage,
            };
        }

        private InvoiceTaxTotalEntity FindInvoiceTaxTotal(IEnumerable<InvoiceTaxTotalEntity> taxTotals, string? taxDescription, decimal taxRatePercentage)
        {
            // Matching is exact on both description and rate; when several rows match, the first
            // one is returned.
            return taxTotals.Where(tt => tt.Description == taxDescription && tt.Rate == taxRatePercentage).FirstOrDefault();
        }

        private void SetToNoTax()
        {
            // Suspending makes any CalcTotals calls during the line updates skip their work. The
            // finally block resumes and recalculates once, even if a line throws.
            SuspendCalcTotals();

            try
            {
                foreach (var invoiceLine in InvoiceLines)
                {
                    invoiceLine.SetToNoTax();
                }
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        private void SetToDefaultTax()
        {
            SuspendCalcTotals();

            try
            {
                foreach (var invoiceLine in InvoiceLines)
                {
                    invoiceLine.SetToDefaultTax();
                }
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        public void CalcTotals()
        {
            // Suspended recalculation leaves every total as it was.
            if (_suspendCalcTotalCount != 0)
                return;

            // Tax rows are rebuilt first, because Tax and the DRC part of the subtotal are read
            // from them.
            CalcTaxTotals();

            SubTotal = CalcSubtotal();
            Discount = InvoiceLines.Sum(il => il.DiscountAmount);
            Tax = InvoiceTaxTotals.Sum(tt => tt.Total);
            // Tax-inclusive totals equal the subtotal; other methods add the tax. For example,
            // lines of 100 with 20 tax give 120 exclusive and 100 inclusive.
            Total = TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive ? SubTotal : SubTotal + Tax;
            Paid = InvoicePayments.Sum(il => il.Amount);
            AmountCredited = InvoiceCreditNoteAllocations.Sum(cn => cn.Amount);
            CISTotalDeductionAmount = CISHelper.CalculateCISTotalDeduction(this);
            // With Total 120, Paid 50, AmountCredited 10 and no CIS deduction, Due is 60; a
            // missing CIS amount counts as zero.
            Due = Total - Paid - AmountCredited - (CISTotalDeductionAmount ?? 0);
            // Fully paid when payments, credits and the CIS deduction cover the total; overpayment
            // also counts, since the test is >=.
            IsFullyPaid = Paid + AmountCredited + (CISTotalDeductionAmount ?? 0) >= Total;

            UpdateTotalItems();
        }

        private decimal CalcSubtotal()
        {
            decimal subTotal = InvoiceLines.Select(sil => sil.Amount).Sum();

            // Only the DRC-inclusive method adds the DRC row's (negative) total to the line sum:
            // lines of 100 with a DRC total of -20 give a subtotal of 80.
            if (SelectedTaxCalculationMethod?.Id == TaxCalculationMethod.DomesticReverseChargeIdInclusive)
            {
                subTotal += InvoiceTaxTotals.Where(tt => tt.IsDomesticReverseChargeTaxTotal).Sum(tt => tt.Total);
            }

            return subTotal;
        }

        public void RefreshPrices()
        {
            // Same suspend, refresh and single recalculation pattern as SetToNoTax.
            SuspendCalcTotals();

            try
            {
                foreach (InvoiceLineEntity invoiceLine in InvoiceLines)
                {
                    invoiceLine.RefreshUnitPrice();
                }
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferedTaxRate)
        {
            // Under the no-tax method the preferred rate is ignored and the system no-tax rate is
            // returned; otherwise the preferred rate wins, with the system default used when it is
            // null.
            if (TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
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
            // Every call must be matched by ResumeCalcTotals, preferably in a finally block, or
            // totals stay frozen.
            _suspendCalcTotalCount++;
        }

        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount--;
        }

        public void SetInvoiceNumber(SequencedNumber sequencedNumber)
        {
            // Sequence and number are set together from one source; the combined caption is raised
            // here because the InvoiceNumber setter does not raise it.
            this.InvoiceSequence = sequencedNumber.Sequence;
            this.InvoiceNumber = sequencedNumber.Number;
            RaisePropertyChanged(nameof(InvoiceNumberAndStatusCaption));
        }

        public void UpdateTotalItems()
        {
            // Multiplier that turns the CIS deduction rate, stored as a fraction, into a
            // percentage for the caption.
            int taxByPercentage = 100;

            if (_totalItems == null)
            {
                _totalItems = new List<TotalItem>();
            }

            List<TotalItem> updatedTotalItems = new List<TotalItem>();

            updatedTotalItems.Add(new TotalItem(AppStrings.Discount, Discount));

            String subtotalText = AppStrings.Subtotal;
            String totalText = AppStrings.Total;
            // Captions follow the raw tax method id; any other method keeps the plain Subtotal and
            // Total captions.
            switch (_TaxCalculationMethodId)
            {
                case TaxCalculationMethod.NoTaxIdNoTax:
                    subtotalText = AppStrings.SubtotalNoTax;
                    totalText = AppStrings.TotalNoTax;
                    break;
                case TaxCalculationMethod.TaxIdExclusive:
                    subtotalText = AppStrings.SubtotalTaxExclusive;
                    totalText = AppStrings.TotalTaxExclusive;
                    break;
                case TaxCalculationMethod.TaxIdInclusive:
                    subtotalText = AppStrings.SubtotalTaxInclusive;
                    totalText = AppStrings.TotalTaxInclusive;
                    break;
                default:
                    break;
            }

            updatedTotalItems.Add(new TotalItem(subtotalText, SubTotal));

            foreach (InvoiceTaxTotalEntity taxTotal in InvoiceTaxTotals)
            {
                // Zero-rate tax rows are left off the displayed breakdown but still count toward
                // Tax.
                if (taxTotal.IsZeroRate)
                {
                    continue;
                }

                updatedTotalItems.Add(new TotalItem(taxTotal.TotalCaption, taxTotal.Total));
            }

            updatedTotalItems.Add(new TotalItem(totalText, Total));

            if (CISTotalDeductionAmount != null)
            {
                string title = AppStrings.LessCISDeduction;
                if (CISDeductionRate != null)
                {
                    // The rate is scaled and printed with at most two decimals: 0.2 gives " 20%"
                    // and 0.125 gives " 12.5%".
                    title += $" {string.Format("{0:0.##}", CISDeductionRate * taxByPercentage)}%";
                }

                updatedTotalItems.Add(new TotalItem(title, CISTotalDeductionAmount.Value));
            }

            // Drafts never show Paid or Credited rows; the Paid row also needs a non-zero amount
            // and payments to be available.
            if (Status != InvoiceStatus.Draft)
            {
                if (Paid != 0 && AppContext.Current.SystemOptions.ArePaymentsAvailable())
                    updatedTotalItems.Add(new TotalItem(AppStrings.Paid, Paid));

                if (CanViewCreditNotes)
                    updatedTotalItems.Add(new TotalItem(AppStrings.AmountCredited, AmountCredited));
            }

            // Amount Due appears once any payment, credit or CIS deduction reduces the total, and
            // only when payments are available.
            if ((Paid != 0 || CanViewCreditNotes || CISTotalDeductionAmount != null) && AppContext.Current.SystemOptions.ArePaymentsAvailable())
                updatedTotalItems.Add(new TotalItem(AppStrings.AmountDue, Due));

            // Rows are compared by count and then caption by caption in order. Any difference
            // replaces the list and raises TotalItems; otherwise only the amounts are copied into
            // the existing row objects, so bound views keep the same items.
            bool totalsHaveChanged = _totalItems.Count != updatedTotalItems.Count;

            if (!totalsHaveChanged)
            {
                for (int i = 0; i < _totalItems.Count; ++i)
                {
                    if (_totalItems[i].Caption != updatedTotalItems[i].Caption)
                    {
                        totalsHaveChanged = true;
                        break;
                    }
                }
            }

            if (totalsHaveChanged)
            {
                _totalItems = updatedTotalItems;
                RaisePropertyChanged(nameof(TotalItems));
            }
            else
            {
                for (int i = 0; i < _totalItems.Count; ++i)
                {
                    _totalItems[i].Amount = updatedTotalItems[i].Amount;
                }
            }
        }

        private void SetDueDateForNewInvoice()
        {
            // The customer's schedule applies only when both its type and ordinal are set;
            // otherwise the system defaults apply under the same both-set rule. If neither is
            // complete, the due date is today.
            if (Customer != null && Customer.DueDateScheduleTypeId != null && Customer.DueDateOrdinal != null)
            {
                this.DueDate = DueDateHelper.CalculateDueDate(Customer.DueDateScheduleTypeId.Value, Customer.DueDateOrdinal.Value, this.InvoiceDate);
            }
            else if (AppContext.Current.SystemOptions.DefaultDueDateScheduleTypeId != null && AppContext.Current.SystemOptions.DefaultDueDateOrdinal != null)
            {
                this.DueDate = DueDateHelper.CalculateDueDate(AppContext.Current.SystemOptions.DefaultDueDateScheduleTypeId.Value, AppContext.Current.SystemOptions.DefaultDueDateOrdinal.Value, this.InvoiceDate);
            }
            else
            {
                this.DueDate = AppContext.Current.GetToday();
            }
        }

        protected override void OnLoaded(DomainContext context)
        {
            // The method object is not serialized, so it is rebuilt from the stored id after
            // loading. An unknown id gives null.
            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

            RaisePropertyChanged(nameof(InvoiceLines));
            RaisePropertyChanged(nameof(InvoiceTaxTotals));
            RaisePropertyChanged(nameof(InvoicePayments));
        }

        protected override void OnReverted(DomainContext context)
        {
            // Reverting an unsaved invoice does not refresh the display rows; any other revert
            // rebuilds them from the restored values.
            if (EntityState != EntityState.Added)
            {
                UpdateTotalItems();
            }
        }

        private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
        {
            // Gives null when no known method has this id.
            return TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
        }

        public StatusBadgeProperties StatusBadge
        {
            get
            {
                if (_converter == null)
                {
                    // The converter receives a callback rather than a copy, so it always reads
                    // this invoice's current state.
                    _converter = new InvoiceStatusFromInvoiceToBadgePropertiesConverter(() => this);
                }
                return (StatusBadgeProperties)_converter.Convert(Status);
            }
        }

        private string GetInvoiceTypeDescription()
        {
            // No invoice type gives null; a type outside the cases below gives an empty string.
            if (InvoiceTypeId == null)
            {
                return null;
            }

            string description = string.Empty;
            var invoiceType = InvoiceTypeId;

            if (invoiceType != null)
            {
                switch ((InvoiceType)invoiceType)
                {
                    case InvoiceType.EntireQuote:
                        description = AppStrings.TimeAndMaterials;
                        break;
                    case InvoiceType.TimeAndMaterials:
                        description = AppStrings.TimeAndMaterials;
                        break;
                    case InvoiceType.Misc:
                        description = AppStrings.Miscellaneous;
                        break;
                    case InvoiceType.Template:
                        description = AppStrings.InvoiceFromTemplate;
                        break;
                    case InvoiceType.Recurring:
                        description = AppStrings.RecurringJob;
                        break;
                    case InvoiceType.Percentage:
                        if (Estimate == null)
                        {
                            description = string.Format(AppStrings.PercentageLineItemTitle, 0, string.Empty);
                        }
                        else
                        {
                            decimal percentage = default(decimal);
                            if (AmountCopiedFromEstimate != null && AmountCopiedFromEstimate > 0 && Estimate.Total > 0)
                            {
                                percentage = (decimal)AmountCopiedFromEstimate / Estimate.Total;
                            }
                            // The ratio is rounded to two decimals before scaling, so the
                            // percentage is whole: 250 of an estimate of 1000 gives 25, and 1 of 3
                            // gives 0.33 and then 33. A missing amount or a non-positive amount or
                            // estimate total gives 0.
                            percentage = Math.Round(percentage, 2, MidpointRounding.AwayFromZero) * 100;
                            double roundedPercentage = (double)percentage;

                            description = string.Format(AppStrings.PercentageLineItemTitle, roundedPercentage, Estimate.EstimateNumber);
                        }
                        break;
                    case InvoiceType.FixAmount:
                        if (Estimate == null)
                        {
                            description = string.Format(AppStrings.FixAmountInvoiceDescription, 0, string.Empty);
                        }
                        else
                        {
                            // A missing amount shows as 0; positive amounts are rounded to two
                            // decimals, with halves rounded away from zero.
                            decimal amount = AmountCopiedFromEstimate ?? 0;
                            if (AmountCopiedFromEstimate != null && AmountCopiedFromEstimate > 0)
                            {
                                amount = Math.Round(amount, 2, MidpointRounding.AwayFromZero);
                            }
                            description = string.Format(AppStrings.FixAmountInvoiceDescription, amount, Estimate.EstimateNumber);
                        }
                        break;
                    case InvoiceType.LineItemSelection:
                        if (Estimate == null)
                        {
                            description = string.Format(AppStrings.SelectedLineItemInvoiceDescription, string.Empty);
                        }
                        else
                        {
                            description = string.Format(AppStrings.SelectedLineItemInvoiceDescription, Estimate.EstimateNumber);
                        }
                        break;
                    case InvoiceType.RemainingAmount:
                        if (Estimate == null)
                        {
                            description = string.Format(AppStrings.RemainingAmountInvoiceDescription, string.Empty);
                        }
                        else
                        {
                            description = string.Format(AppStrings.RemainingAmountInvoiceDescription, Estimate.EstimateNumber);
                        }
                        break;
                    default:
                        break;
                }
            }

            return description;
        }

        public bool IsTwoWaySyncCompliantInvoice()
        {
            // An invoice counts as two-way synced only if the system option is on and it has a
            // non-empty integration reference.
            return AppContext.Current.SystemOptions.InvoiceTwoWaySyncActivated && !String.IsNullOrEmpty(IntegrationReference);
        }

        public bool IsAccountingIntegrationStatusOk() // Success state
        {
            // A missing status is never OK; otherwise only the two listed codes count.
            if (!AccountingIntegrationStatus.HasValue)
            {
                return false;
            }

            return (AccountingIntegrationStatus.Value == 601) || (AccountingIntegrationStatus.Value == 600);
        }

        /// <summary>
        /// Falls back to the customer name when the contact is empty; the result is null without a
        /// customer.
        /// </summary>
        public string CustomerContactName => string.IsNullOrEmpty(Customer?.Contact) ? Customer?.CustomerName : Customer?.Contact;
        public string CustomerEmail => Customer?.Email;

        public string CustomerCallingPhoneNumber => Customer?.CallingPhoneNumber;

        public string CustomerMobileNumber => Customer?.MobileNumber;

        public string CustomerLocationAddress => CustomerLocation?.FormattedAddress;

        /// <summary>
        /// Only approved invoices show their due date, in relative form; other statuses give an
        /// empty string.
        /// </summary>
        public string DateString => Status != InvoiceStatus.Approved ? string.Empty : DateTimeHelper.Format(DueDate, DateTimeFormat.RelativeDateTime);
        public bool HasCustomer => Customer != null;

        /// <summary>
        /// Holds the per-property attributes read through the Metadata attribute on the invoice
        /// class: a required customer, dates, price group, document format and tax method, and a
        /// 4000-length limit on CustomerRef, each with a display name from AppStrings.
        /// </summary>
        public class InvoiceEntityMetadata
        {
            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.Customer))]
            public CustomerEntity Customer { get; set; }

            [Length(4000)]
            [Description(typeof(AppStrings), nameof(AppStrings.CustomerReference))]
            public string CustomerRef { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.InvoiceDate))]
            public DateTime InvoiceDate { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.DueDate))]
            public DateTime DueDate { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.PriceGroup))]
            public PriceGroupEntity PriceGroup { get; set; }
            
            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.DocumentFormat))]
            public DocumentFormatEntity DocumentFormat { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.TaxCalculationMethodId))]
            public TaxCalculationMethod TaxCalculationMethod { get; set; }
        }
    }
}
