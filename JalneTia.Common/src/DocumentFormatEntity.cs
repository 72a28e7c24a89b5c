/*
 * Holds one document theme: the print switches, titles, footers, logo, contact text, paper size,
 * template type and accent colour that shape invoices, estimates, purchase orders and job service
 * reports. The constructor seeds every new theme with defaults, some from AppStrings and some from
 * the country in AppContext.Current.SystemOptions. Stored values then arrive through the public
 * setters marked with JsonProperty and DataMember. Each stored property follows one setter
 * pattern: it returns on an equal value, otherwise it raises a changing event, assigns the field
 * and raises a changed event. The relation properties read the attached DomainContext on every
 * access and pick out the entities whose theme key equals this entity's Key, and a nested metadata
 * class linked by the Metadata attribute carries the required and length rules for the name,
 * contact details and titles.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Mellatra.Core.Domain.Countries;

namespace JalneTia;

/// <summary>
/// 	Entity for document formats of invoices and estimates.
/// </summary>
[Metadata(typeof(DocumentFormatEntityMetadata))]
public class DocumentFormatEntity : Entity
{
	#region Public Methods

	/// <summary>
	/// There is no setter and no backing field, so the answer comes from the global options on each
	/// read. This class never raises a change notification for it, and making another theme the
	/// default is done on the options rather than here.
	/// </summary>
	public bool IsDefault
	{
		// Not serialized; recomputed on every read. When SystemOptions is null the Guid is
		// compared with null, which is false, so no theme reports itself as default until the
		// options are loaded.
		get { return Id.Equals(AppContext.Current.SystemOptions?.DefaultDocumentFormatId); }
	}

    #endregion

    #region Constructors, Destructors, Finalizers

    /// <summary>
    /// Runs for every new theme and, with Newtonsoft.Json, before stored values are applied on
    /// load, so these defaults only last for properties the JSON leaves out. Country-based defaults
    /// read AppContext.Current.SystemOptions at this moment. When the options are not loaded yet,
    /// letter paper and the printed tax amount both default to false.
    /// </summary>
    public DocumentFormatEntity()
    {
        // Each new theme gets a fresh key. It is replaced by the stored Id when loaded from JSON,
        // while still detached.
        _id = Guid.NewGuid();
		// Constructor assignments go straight to the fields rather than through the setters.
		// Building a theme therefore raises no changing or changed events and never reaches the Id
		// setter's DomainContext check.
		_isArchived = false;
        _templateType = DocumentTemplateType.BasicHtml;
        // HasLogo starts as an explicit false while Logo itself stays null, so a new theme reports
        // that no logo is set without holding any image bytes.
        _hasLogo = false;
        _logoPosition = 3;
        // New themes start with the shared default accent. AccentColour itself accepts any int.
        _accentColour = DefaultAccentColor;

        // Defaults when creating a new theme.
        _useLetterPaperSize = AppContext.Current.SystemOptions?.CountryId == CommonCountries.UnitedStates || AppContext.Current.SystemOptions?.CountryId == CommonCountries.Canada;
		// Titles come from AppStrings, so a new theme takes the resource text current at creation.
		// The stored strings do not follow later language changes.
		_invoiceTitle = AppStrings.DefaultInvoiceTitle;
		_draftInvoiceTitle = AppStrings.DefaultDraftInvoiceTitle;
		// Invoice layout defaults turn on the description, lines, quantity, unit price, discount
		// and amount. Customer location, job number, job address, reference and the combined
		// quantity-and-unit-price switch are not assigned, so they start false, and the invoice
		// footer starts null.
		_invoicePrintDescription = true;
		_invoiceDescriptionPosition = 1;
		_invoicePrintLines = true;
		_invoicePrintQuantity = true;
		_invoicePrintUnitPrice = true;
		_invoicePrintDiscount = true;
		// Only Australian businesses get the tax amount printed by default. Every other country,
		// including a null country, starts with it off.
		_invoicePrintTaxAmount = AppContext.Current.SystemOptions?.CountryId == CommonCountries.Australia;
		_invoicePrintAmount = true;
		// Payment advice is the one invoice switch set off explicitly, so new themes print no
		// payment instructions until a user turns it on. InvoicePaymentRemindersDefault is not
		// assigned here and also starts false.
		_invoicePrintPaymentAdvice = false;
		_estimateTitle = AppStrings.DefaultEstimateTitle;
		_draftEstimateTitle = AppStrings.DefaultDraftEstimateTitle;
		// Estimate defaults turn on job number, customer location, job address, reference,
		// description, quantity, unit price, discount, amount and all three group switches. The
		// combined quantity-and-unit-price switch and EstimateRemindersDefault are not assigned
		// and start false, and the estimate footer starts null.
		_estimatePrintJobNumber = true;
		_estimatePrintCustomerLocation = true;
		_estimatePrintJobAddress = true;
		_estimatePrintReference = true;
		_estimatePrintDescription = true;
		_estimateDescriptionPosition = 1;
		_estimatePrintQuantity = true;
		_estimatePrintUnitPrice = true;
		_estimatePrintDiscount = true;
		_estimatePrintAmount = true;
		// Groups, group detail and group total are three separate switches that all start on. This
		// class does not make the detail or total switch depend on the groups switch.
		_estimatePrintGroups = true;
		_estimatePrintGroupDetail = true;
		_estimatePrintGroupTotal = true;
		// Purchase order titles are seeded from AppStrings like the other titles, so the seeded
		// text must pass the metadata's required rule and 30-character cap whenever the theme is
		// validated.
		_purchaseOrderTitle = AppStrings.DefaultPurchaseOrderTitle;
		_draftPurchaseOrderTitle = AppStrings.DefaultPurchaseOrderTitle;
		// Purchase order defaults turn on job number, job address, reference, description, product
		// code, quantity, unit price, discount and amount. The purchase order footer is not
		// assigned and starts null.
		_purchaseOrderPrintJobNumber = true;
		_purchaseOrderPrintJobAddress = true;
		_purchaseOrderPrintReference = true;
		_purchaseOrderPrintDescription = true;
		_purchaseOrderDescriptionPosition = 1;
		_purchaseOrderPrintProductCode = true;
		_purchaseOrderPrintQuantity = true;
		_purchaseOrderPrintUnitPrice = true;
		_purchaseOrderPrintDiscount = true;
		_purchaseOrderPrintAmount = true;
		// The report title takes AppStrings.JobServiceReport, so every new theme gets the same
		// resource text whatever the business's country.
		_jobServiceReportTitle = AppStrings.JobServiceReport;
		// Every job service report switch is turned on: the four section switches for tasks,
		// timesheets, costs and job notes, each of their detail switches, and the header switches.
		// A new theme therefore prints the fullest report, and only the report footer starts null.
		_jobServiceReportJobNumber = true;
		_jobServiceReportCustomerLocation = true;
		_jobServiceReportJobAddress = true;
		_jobServiceReportReference = true;
		_jobServiceReportJobDescription = true;
		_jobServiceReportTask = true;
		_jobServiceReportTaskName = true;
		_jobServiceReportTaskDescription = true;
		_jobServiceReportTaskStaffMember = true;
		_jobServiceReportTimesheet = true;
		_jobServiceReportTimesheetStaffMember = true;
		_jobServiceReportTimesheetNote = true;
		_jobServiceReportCost = true;
		_jobServiceReportCostDescription = true;
		_jobServiceReportCostQuantity = true;
		_jobServiceReportJobNote = true;
		_jobServiceReportJobNoteDescription = true;
		_jobServiceReportJobNoteThumbnail = true;
    }

    #endregion

    #region Private Instance Fields

    /// <summary>
    /// Packed colour value shared by every new theme; changing it affects only themes created
    /// afterwards.
    /// </summary>
    private const int DefaultAccentColor = -14273992;

    /// <summary>
    /// Backing store for both Id and Key. It is set in the constructor and afterwards only through
    /// the Id setter.
    /// </summary>
    private Guid _id;
    private string _description;
    private int _logoPosition;
    /// <summary>
    /// Raw image bytes, or null when no logo is stored. This class does not tie it to HasLogo or
    /// IsDefaultLogo, so setting Logo leaves both flags as they were.
    /// </summary>
    private byte[] _logo;
    /// <summary>
    /// Nullable on purpose: null means not set, which is distinct from false. The constructor
    /// leaves this one null while HasLogo starts as false.
    /// </summary>
    private bool? _isDefaultLogo;
    /// <summary>
    /// Three-state like _isDefaultLogo, but the constructor sets it to false. It becomes null only
    /// when stored data or a caller assigns null.
    /// </summary>
    private bool? _hasLogo;
    private string _email;
    private string _address;
    private string _phoneNumber;
    private string _contactDetails;
    /// <summary>
    /// Fixed at construction from the country in the options. A later change of country does not
    /// recompute it.
    /// </summary>
    private bool _useLetterPaperSize;
    private string _invoiceTitle;
    private string _draftInvoiceTitle;
    private string _invoiceFooter;
    private bool _invoicePrintCustomerLocation;
    private bool _invoicePrintJobNumber;
    private bool _invoicePrintJobAddress;
    private bool _invoicePrintReference;
    private bool _invoicePrintLines;
    /// <summary>
    /// Kept beside the separate quantity and unit price switches. No code in this class keeps the
    /// combined switch and the two single switches in agreement.
    /// </summary>
    private bool _invoicePrintQuantityAndUnitPrice;
    private bool _invoicePrintQuantity;
    private bool _invoicePrintUnitPrice;
    private bool _invoicePrintAmount;
    private bool _invoicePrintDiscount;
    private bool _invoicePrintDescription;
    private int _invoiceDescriptionPosition;
    private bool _invoicePrintPaymentAdvice;
    private string _estimateTitle;
    private string _draftEstimateTitle;
    private string _estimateFooter;
    private bool _estimatePrintCustomerLocation;
    private bool _estimatePrintJobNumber;
    private bool _estimatePrintJobAddress;
    private bool _estimatePrintReference;
    private bool _estimatePrintLines;
    private bool _estimatePrintQuantityAndUnitPrice;
    private bool _estimatePrintQuantity;
    private bool _estimatePrintUnitPrice;
    private bool _estimatePrintAmount;
    private bool _estimatePrintDiscount;
    private bool _estimatePrintDescription;
    private int _estimateDescriptionPosition;
    private bool _estimatePrintGroups;
    private bool _estimatePrintGroupDetail;
    private bool _estimatePrintGroupTotal;
    private bool _estimateRemindersDefault;
    private string _purchaseOrderTitle;
    private string _draftPurchaseOrderTitle;
    private string _purchaseOrderFooter;
    private bool _purchaseOrderPrintJobNumber;
    private bool _purchaseOrderPrintJobAddress;
    private bool _purchaseOrderPrintReference;
    private bool _purchaseOrderPrintQuantity;
    private bool _purchaseOrderPrintUnitPrice;
    private bool _purchaseOrderPrintAmount;
    private bool _purchaseOrderPrintDiscount;
    private bool _purchaseOrderPrintDescription;
    private int _purchaseOrderDescriptionPosition;
    private bool _purchaseOrderPrintProductCode;
    private bool _isArchived;
	private bool? _creditCardPaymentsEnabled;
    private bool? _creditCardPaymentsDefault;
	private bool? _creditCardPaymentsDefaultSurcharge;
    private bool _invoicePaymentRemindersDefault;
    /// <summary>
    /// Unlike the other invoice switches, which take fixed values, this one is filled from the
    /// options country at construction.
    /// </summary>
    private bool _invoicePrintTaxAmount;
    private bool _jobServiceReportJobNumber;
    private bool _jobServiceReportCustomerLocation;
    private bool _jobServiceReportJobAddress;
    private bool _jobServiceReportReference;
    private bool _jobServiceReportJobDescription;
    private bool _jobServiceReportTaskName;
    private bool _jobServiceReportTaskDescription;
    private bool _jobServiceReportTaskStaffMember;
    private bool _jobServiceReportTimesheetNote;
    private bool _jobServiceReportCostDescription;
    private bool _jobServiceReportCostQuantity;
    private bool _jobServiceReportJobNoteDescription;
    private bool _jobServiceReportJobNoteThumbnail;
    private string _jobServiceReportFooter;
    private bool _jobServiceReportTask;
    private bool _jobServiceReportTimesheet;
    private bool _jobServiceReportCost;
    private bool _jobServiceReportJobNote;
    private string _jobServiceReportTitle;
	private bool _jobServiceReportTimesheetStaffMember;
	private DocumentTemplateType _templateType;
    private int _accentColour;

    #endregion

    #region Public Properties

    /// <summary>
    /// Key boxes Id. The relation properties below unbox it back to Guid for each comparison.
    /// </summary>
    public override object Key
    {
        get
        {
            return Id;
        }
    }

    /// <summary>
    /// 	Id of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public Guid Id
    {
        get { return _id; }
        set
        {
            // Returning early on an unchanged value lets callers assign the same Id to an attached
            // entity without hitting the exception below.
            if (_id == value) return;
            // The Id is the entity key, so it may only change while the entity is detached. Once a
            // DomainContext owns it, any real change throws.
            if (DomainContext != null) throw new Exception(KeyPropertyChangeError);
            // Changing is raised before the field is written and Changed after it. Listeners see
            // the old value in the first event and the new value in the second, and every setter
            // in this class keeps this order.
            RaisePropertyChanging(nameof(Id));
            _id = value;
            RaisePropertyChanged(nameof(Id));
        }
    }

    /// <summary>
    /// 	Description of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string Description
    {
        get { return _description; }
        set
        {
            // String equality here compares by value with an ordinal check. Assigning an equal
            // string from another instance returns early with no events, while null and an empty
            // string count as different and do notify.
            if (_description == value) return;
            RaisePropertyChanging(nameof(Description));
            _description = value;
            RaisePropertyChanged(nameof(Description));
        }
    }

    /// <summary>
    /// Stored as a plain int with no range check in this class. New themes start at 3.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public int LogoPosition
    {
        get { return _logoPosition; }
        set
        {
            // Equal ints return early. Any other value, negative ones included, is stored and
            // notified.
            if (_logoPosition == value) return;
            RaisePropertyChanging(nameof(LogoPosition));
            _logoPosition = value;
            RaisePropertyChanged(nameof(LogoPosition));
        }
    }

    [JsonProperty]

    [DataMember]
    public byte[] Logo
    {
        get { return _logo; }
        set
        {
            // Arrays compare by reference here. Assigning a new array with identical bytes still
            // raises both notifications, and mutating the current array in place raises none.
            if (_logo == value) return;
            // Assigning null clears the stored image and notifies, because null differs from any
            // non-null array reference.
            RaisePropertyChanging(nameof(Logo));
            _logo = value;
            RaisePropertyChanged(nameof(Logo));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool? IsDefaultLogo
    {
        get { return _isDefaultLogo; }
        set
        {
            // Lifted comparison on bool?: null equals null, but null and false differ. Setting
            // false on an unset value therefore stores false and raises both events, and setting
            // null over false does the same.
            if (_isDefaultLogo == value) return;
            RaisePropertyChanging(nameof(IsDefaultLogo));
            _isDefaultLogo = value;
            RaisePropertyChanged(nameof(IsDefaultLogo));
        }
    }

    /// <summary>
    /// 	Whether the logo has been set
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool? HasLogo
    {
        get { return _hasLogo; }
        set
        {
            // The constructor starts this at false, so assigning false to a freshly built theme
            // returns early. Only true or null raises events.
            if (_hasLogo == value) return;
            RaisePropertyChanging(nameof(HasLogo));
            _hasLogo = value;
            RaisePropertyChanged(nameof(HasLogo));
        }
    }

    /// <summary>
    /// 	Email of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string Email
    {
        get { return _email; }
        set
        {
            // Accepted as given. This class does not check the format or length of the address.
            if (_email == value) return;
            RaisePropertyChanging(nameof(Email));
            _email = value;
            RaisePropertyChanged(nameof(Email));
        }
    }

    /// <summary>
    /// 	Address of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string Address
    {
        get { return _address; }
        set
        {
            // The metadata class declares no length limit for this field, unlike ContactDetails.
            if (_address == value) return;
            RaisePropertyChanging(nameof(Address));
            _address = value;
            RaisePropertyChanged(nameof(Address));
        }
    }

    /// <summary>
    /// 	Phone Number of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string PhoneNumber
    {
        get { return _phoneNumber; }
        set
        {
            // Stored as free text, and no format check happens here.
            if (_phoneNumber == value) return;
            RaisePropertyChanging(nameof(PhoneNumber));
            _phoneNumber = value;
            RaisePropertyChanged(nameof(PhoneNumber));
        }
    }

    /// <summary>
    /// 	Contact Details of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string ContactDetails
    {
        get { return _contactDetails; }
        set
        {
            // The setter does not enforce the 1000-character cap from the metadata class. A longer
            // value is stored and notified like any other.
            if (_contactDetails == value) return;
            RaisePropertyChanging(nameof(ContactDetails));
            _contactDetails = value;
            RaisePropertyChanged(nameof(ContactDetails));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool UseLetterPaperSize
    {
        get { return _useLetterPaperSize; }
        set
        {
            // After a load or an explicit set, the stored value replaces the country-based
            // default. A later change of country in the options leaves it as it is.
            if (_useLetterPaperSize == value) return;
            RaisePropertyChanging(nameof(UseLetterPaperSize));
            _useLetterPaperSize = value;
            RaisePropertyChanged(nameof(UseLetterPaperSize));
        }
    }

    /// <summary>
    /// 	Invoice Title of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string InvoiceTitle
    {
        get { return _invoiceTitle; }
        set
        {
            // Null or empty titles pass through this setter. The required rule and the
            // 30-character cap live only on the metadata class.
            if (_invoiceTitle == value) return;
            RaisePropertyChanging(nameof(InvoiceTitle));
            _invoiceTitle = value;
            RaisePropertyChanged(nameof(InvoiceTitle));
        }
    }

    /// <summary>
    /// 	Invoice Draft Title of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string DraftInvoiceTitle
    {
        get { return _draftInvoiceTitle; }
        set
        {
            // Draft and final invoice titles are independent strings, so changing one never
            // updates the other.
            if (_draftInvoiceTitle == value) return;
            RaisePropertyChanging(nameof(DraftInvoiceTitle));
            _draftInvoiceTitle = value;
            RaisePropertyChanged(nameof(DraftInvoiceTitle));
        }
    }

    /// <summary>
    /// 	Invoice Footer of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string InvoiceFooter
    {
        get { return _invoiceFooter; }
        set
        {
            // Footers have no default and no length rule in the metadata class, so a new theme
            // starts with a null footer.
            if (_invoiceFooter == value) return;
            RaisePropertyChanging(nameof(InvoiceFooter));
            _invoiceFooter = value;
            RaisePropertyChanged(nameof(InvoiceFooter));
        }
    }

    /// <summary>
    /// 	Invoice Print Customer Location of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintCustomerLocation
    {
        get { return _invoicePrintCustomerLocation; }
        set
        {
            // New themes start with this false, because the constructor does not assign it.
            if (_invoicePrintCustomerLocation == value) return;
            RaisePropertyChanging(nameof(InvoicePrintCustomerLocation));
            _invoicePrintCustomerLocation = value;
            RaisePropertyChanged(nameof(InvoicePrintCustomerLocation));
        }
    }

    /// <summary>
    /// 	Invoice Print Job Number of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintJobNumber
    {
        get { return _invoicePrintJobNumber; }
        set
        {
            if (_invoicePrintJobNumber == value) return;
            RaisePropertyChanging(nameof(InvoicePrintJobNumber));
            _invoicePrintJobNumber = value;
            RaisePropertyChanged(nameof(InvoicePrintJobNumber));
        }
    }

    /// <summary>
    /// 	Invoice Print Job Address of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintJobAddress
    {
        get { return _invoicePrintJobAddress; }
        set
        {
            if (_invoicePrintJobAddress == value) return;
            RaisePropertyChanging(nameof(InvoicePrintJobAddress));
            _invoicePrintJobAddress = value;
            RaisePropertyChanged(nameof(InvoicePrintJobAddress));
        }
    }

    /// <summary>
    /// 	Print's the references for jobs and invoices.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintReference
    {
        get { return _invoicePrintReference; }
        set
        {
            if (_invoicePrintReference == value) return;
            RaisePropertyChanging(nameof(InvoicePrintReference));
            _invoicePrintReference = value;
            RaisePropertyChanged(nameof(InvoicePrintReference));
        }
    }
    /// <summary>
    /// 	Invoice Print Purchase Records of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintLines
    {
        get { return _invoicePrintLines; }
        set
        {
            // New themes start with this true. It is stored independently of the quantity, unit
            // price, discount and amount switches, so turning lines off leaves the column switches
            // as they were.
            if (_invoicePrintLines == value) return;
            RaisePropertyChanging(nameof(InvoicePrintLines));
            _invoicePrintLines = value;
            RaisePropertyChanged(nameof(InvoicePrintLines));
        }
    }

    /// <summary>
    /// 	Invoice Print Quantity & Unit Price of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintQuantityAndUnitPrice
    {
        get { return _invoicePrintQuantityAndUnitPrice; }
        set
        {
            // New themes start with this false, because the constructor does not assign it. It is
            // not synchronised with InvoicePrintQuantity or InvoicePrintUnitPrice, so all three
            // can hold any combination.
            if (_invoicePrintQuantityAndUnitPrice == value) return;
            RaisePropertyChanging(nameof(InvoicePrintQuantityAndUnitPrice));
            _invoicePrintQuantityAndUnitPrice = value;
            RaisePropertyChanged(nameof(InvoicePrintQuantityAndUnitPrice));
        }
    }

    /// <summary>
    /// 	Print's the quantities for jobs on the invoice.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintQuantity
    {
        get { return _invoicePrintQuantity; }
        set
        {
            if (_invoicePrintQuantity == value) return;
            RaisePropertyChanging(nameof(InvoicePrintQuantity));
            _invoicePrintQuantity = value;
            RaisePropertyChanged(nameof(InvoicePrintQuantity));
        }
    }

    /// <summary>
    /// 	Print's the unit price for jobs/costs on the invoice.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintUnitPrice
    {
        get { return _invoicePrintUnitPrice; }
        set
        {
            if (_invoicePrintUnitPrice == value) return;
            RaisePropertyChanging(nameof(InvoicePrintUnitPrice));
            _invoicePrintUnitPrice = value;
            RaisePropertyChanged(nameof(InvoicePrintUnitPrice));
        }
    }

    /// <summary>
    /// 	Invoice Print Amount of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintAmount
    {
        get { return _invoicePrintAmount; }
        set
        {
            if (_invoicePrintAmount == value) return;
            RaisePropertyChanging(nameof(InvoicePrintAmount));
            _invoicePrintAmount = value;
            RaisePropertyChanged(nameof(InvoicePrintAmount));
        }
    }

    /// <summary>
    /// 	Invoice Print Discount of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintDiscount
    {
        get { return _invoicePrintDiscount; }
        set
        {
            if (_invoicePrintDiscount == value) return;
            RaisePropertyChanging(nameof(InvoicePrintDiscount));
            _invoicePrintDiscount = value;
            RaisePropertyChanged(nameof(InvoicePrintDiscount));
        }
    }

    /// <summary>
    /// 	Invoice Print Description of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintDescription
    {
        get { return _invoicePrintDescription; }
        set
        {
            if (_invoicePrintDescription == value) return;
            RaisePropertyChanging(nameof(InvoicePrintDescription));
            _invoicePrintDescription = value;
            RaisePropertyChanged(nameof(InvoicePrintDescription));
        }
    }

    /// <summary>
    /// No range check here. New themes start at 1, as do the estimate and purchase order
    /// equivalents.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public int InvoiceDescriptionPosition
    {
        get { return _invoiceDescriptionPosition; }
        set
        {
            if (_invoiceDescriptionPosition == value) return;
            RaisePropertyChanging(nameof(InvoiceDescriptionPosition));
            _invoiceDescriptionPosition = value;
            RaisePropertyChanged(nameof(InvoiceDescriptionPosition));
        }
    }


    /// <summary>
    /// 	Configures whether payment instructions will be rendered on an invoice
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool InvoicePrintPaymentAdvice
    {
        get { return _invoicePrintPaymentAdvice; }
        set
        {
            if (_invoicePrintPaymentAdvice == value) return;
            RaisePropertyChanging(nameof(InvoicePrintPaymentAdvice));
            _invoicePrintPaymentAdvice = value;
            RaisePropertyChanged(nameof(InvoicePrintPaymentAdvice));
        }
    }

    /// <summary>
    /// 	Estimate Title of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string EstimateTitle
    {
        get { return _estimateTitle; }
        set
        {
            // Like the invoice titles, this is seeded from AppStrings, and the setter accepts any
            // string, null included.
            if (_estimateTitle == value) return;
            RaisePropertyChanging(nameof(EstimateTitle));
            _estimateTitle = value;
            RaisePropertyChanged(nameof(EstimateTitle));
        }
    }

    /// <summary>
    /// 	Estimate Draft Title of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string DraftEstimateTitle
    {
        get { return _draftEstimateTitle; }
        set
        {
            if (_draftEstimateTitle == value) return;
            RaisePropertyChanging(nameof(DraftEstimateTitle));
            _draftEstimateTitle = value;
            RaisePropertyChanged(nameof(DraftEstimateTitle));
        }
    }

    /// <summary>
    /// 	Estimate Footer of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string EstimateFooter
    {
        get { return _estimateFooter; }
        set
        {
            // Starts null on new themes, and no metadata rule applies to estimate footers.
            if (_estimateFooter == value) return;
            RaisePropertyChanging(nameof(EstimateFooter));
            _estimateFooter = value;
            RaisePropertyChanged(nameof(EstimateFooter));
        }
    }

    /// <summary>
    /// 	Estimate Print Customer Location of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintCustomerLocation
    {
        get { return _estimatePrintCustomerLocation; }
        set
        {
            if (_estimatePrintCustomerLocation == value) return;
            RaisePropertyChanging(nameof(EstimatePrintCustomerLocation));
            _estimatePrintCustomerLocation = value;
            RaisePropertyChanged(nameof(EstimatePrintCustomerLocation));
        }
    }

    /// <summary>
    /// 	Estimate Print Job Number of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintJobNumber
    {
        get { return _estimatePrintJobNumber; }
        set
        {
            if (_estimatePrintJobNumber == value) return;
            RaisePropertyChanging(nameof(EstimatePrintJobNumber));
            _estimatePrintJobNumber = value;
            RaisePropertyChanged(nameof(EstimatePrintJobNumber));
        }
    }

    /// <summary>
    /// 	Estimate Print Job Address of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintJobAddress
    {
        get { return _estimatePrintJobAddress; }
        set
        {
            if (_estimatePrintJobAddress == value) return;
            RaisePropertyChanging(nameof(EstimatePrintJobAddress));
            _estimatePrintJobAddress = value;
            RaisePropertyChanged(nameof(EstimatePrintJobAddress));
        }
    }

    /// <summary>
    /// 	Print's the references for jobs and estimate.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintReference
    {
        get { return _estimatePrintReference; }
        set
        {
            if (_estimatePrintReference == value) return;
            RaisePropertyChanging(nameof(EstimatePrintReference));
            _estimatePrintReference = value;
            RaisePropertyChanged(nameof(EstimatePrintReference));
        }
    }
    /// <summary>
    /// 	Estimate Print Purchase Records of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintLines
    {
        get { return _estimatePrintLines; }
        set
        {
            // Stored independently of the estimate column switches below. Changing it leaves their
            // values untouched.
            if (_estimatePrintLines == value) return;
            RaisePropertyChanging(nameof(EstimatePrintLines));
            _estimatePrintLines = value;
            RaisePropertyChanged(nameof(EstimatePrintLines));
        }
    }

    /// <summary>
    /// 	Estimate Print Prices of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintQuantityAndUnitPrice
    {
        get { return _estimatePrintQuantityAndUnitPrice; }
        set
        {
            // Not set by the constructor, so new themes start with it false. It is independent of
            // EstimatePrintQuantity and EstimatePrintUnitPrice.
            if (_estimatePrintQuantityAndUnitPrice == value) return;
            RaisePropertyChanging(nameof(EstimatePrintQuantityAndUnitPrice));
            _estimatePrintQuantityAndUnitPrice = value;
            RaisePropertyChanged(nameof(EstimatePrintQuantityAndUnitPrice));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool EstimatePrintQuantity
    {
        get { return _estimatePrintQuantity; }
        set
        {
            if (_estimatePrintQuantity == value) return;
            RaisePropertyChanging(nameof(EstimatePrintQuantity));
            _estimatePrintQuantity = value;
            RaisePropertyChanged(nameof(EstimatePrintQuantity));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool EstimatePrintUnitPrice
    {
        get { return _estimatePrintUnitPrice; }
        set
        {
            if (_estimatePrintUnitPrice == value) return;
            RaisePropertyChanging(nameof(EstimatePrintUnitPrice));
            _estimatePrintUnitPrice = value;
            RaisePropertyChanged(nameof(EstimatePrintUnitPrice));
        }
    }

    /// <summary>
    /// 	Estimate Print Amount of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintAmount
    {
        get { return _estimatePrintAmount; }
        set
        {
            if (_estimatePrintAmount == value) return;
            RaisePropertyChanging(nameof(EstimatePrintAmount));
            _estimatePrintAmount = value;
            RaisePropertyChanged(nameof(EstimatePrintAmount));
        }
    }

    /// <summary>
    /// 	Estimate Print Discount of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintDiscount
    {
        get { return _estimatePrintDiscount; }
        set
        {
            if (_estimatePrintDiscount == value) return;
            RaisePropertyChanging(nameof(EstimatePrintDiscount));
            _estimatePrintDiscount = value;
            RaisePropertyChanged(nameof(EstimatePrintDiscount));
        }
    }

    /// <summary>
    /// 	Estimate Print Description of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintDescription
    {
        get { return _estimatePrintDescription; }
        set
        {
            if (_estimatePrintDescription == value) return;
            RaisePropertyChanging(nameof(EstimatePrintDescription));
            _estimatePrintDescription = value;
            RaisePropertyChanged(nameof(EstimatePrintDescription));
        }
    }

    [JsonProperty]

    [DataMember]
    public int EstimateDescriptionPosition
    {
        get { return _estimateDescriptionPosition; }
        set
        {
            // Accepts any int, negative values included, and notifies on each real change.
            if (_estimateDescriptionPosition == value) return;
            RaisePropertyChanging(nameof(EstimateDescriptionPosition));
            _estimateDescriptionPosition = value;
            RaisePropertyChanged(nameof(EstimateDescriptionPosition));
        }
    }

    /// <summary>
    /// 	Estimate Print Groups of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintGroups
    {
        get { return _estimatePrintGroups; }
        set
        {
            // The setter changes only this switch. Group detail and group total keep their own
            // values whatever this one holds.
            if (_estimatePrintGroups == value) return;
            RaisePropertyChanging(nameof(EstimatePrintGroups));
            _estimatePrintGroups = value;
            RaisePropertyChanged(nameof(EstimatePrintGroups));
        }
    }

    /// <summary>
    /// 	Estimate Print Group Detail of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintGroupDetail
    {
        get { return _estimatePrintGroupDetail; }
        set
        {
            if (_estimatePrintGroupDetail == value) return;
            RaisePropertyChanging(nameof(EstimatePrintGroupDetail));
            _estimatePrintGroupDetail = value;
            RaisePropertyChanged(nameof(EstimatePrintGroupDetail));
        }
    }

    /// <summary>
    /// 	Estimate Print Group Total of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool EstimatePrintGroupTotal
    {
        get { return _estimatePrintGroupTotal; }
        set
        {
            if (_estimatePrintGroupTotal == value) return;
            RaisePropertyChanging(nameof(EstimatePrintGroupTotal));
            _estimatePrintGroupTotal = value;
            RaisePropertyChanged(nameof(EstimatePrintGroupTotal));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool EstimateRemindersDefault
    {
        get { return _estimateRemindersDefault; }
        set
        {
            // Starts false on new themes. This class does not link it to
            // InvoicePaymentRemindersDefault.
            if (_estimateRemindersDefault == value) return;
            RaisePropertyChanging(nameof(EstimateRemindersDefault));
            _estimateRemindersDefault = value;
            RaisePropertyChanged(nameof(EstimateRemindersDefault));
        }
    }

    /// <summary>
    /// 	Purchase Order Title of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string PurchaseOrderTitle
    {
        get { return _purchaseOrderTitle; }
        set
        {
            if (_purchaseOrderTitle == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderTitle));
            _purchaseOrderTitle = value;
            RaisePropertyChanged(nameof(PurchaseOrderTitle));
        }
    }

    /// <summary>
    /// 	Draft Purchase Order Title of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string DraftPurchaseOrderTitle
    {
        get { return _draftPurchaseOrderTitle; }
        set
        {
            if (_draftPurchaseOrderTitle == value) return;
            RaisePropertyChanging(nameof(DraftPurchaseOrderTitle));
            _draftPurchaseOrderTitle = value;
            RaisePropertyChanged(nameof(DraftPurchaseOrderTitle));
        }
    }

    /// <summary>
    /// 	Purchase Order Footer of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public string PurchaseOrderFooter
    {
        get { return _purchaseOrderFooter; }
        set
        {
            // Starts null on new themes, and no metadata rule caps its length.
            if (_purchaseOrderFooter == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderFooter));
            _purchaseOrderFooter = value;
            RaisePropertyChanged(nameof(PurchaseOrderFooter));
        }
    }

    /// <summary>
    /// 	Purchase Order Print Job Number of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintJobNumber
    {
        get { return _purchaseOrderPrintJobNumber; }
        set
        {
            if (_purchaseOrderPrintJobNumber == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintJobNumber));
            _purchaseOrderPrintJobNumber = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintJobNumber));
        }
    }

    /// <summary>
    /// 	Purchase Order Print Job Address of DocumentFormatEntity.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintJobAddress
    {
        get { return _purchaseOrderPrintJobAddress; }
        set
        {
            if (_purchaseOrderPrintJobAddress == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintJobAddress));
            _purchaseOrderPrintJobAddress = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintJobAddress));
        }
    }

    /// <summary>
    /// 	Print's the references for jobs and purchase orders.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintReference
    {
        get { return _purchaseOrderPrintReference; }
        set
        {
            if (_purchaseOrderPrintReference == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintReference));
            _purchaseOrderPrintReference = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintReference));
        }
    }

    /// <summary>
    /// 	Print's the quantities for lines on the purchase order.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintQuantity
    {
        get { return _purchaseOrderPrintQuantity; }
        set
        {
            if (_purchaseOrderPrintQuantity == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintQuantity));
            _purchaseOrderPrintQuantity = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintQuantity));
        }
    }

    /// <summary>
    /// 	Print's the unit price for jobs/costs on the purchase order.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintUnitPrice
    {
        get { return _purchaseOrderPrintUnitPrice; }
        set
        {
            if (_purchaseOrderPrintUnitPrice == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintUnitPrice));
            _purchaseOrderPrintUnitPrice = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintUnitPrice));
        }
    }

    /// <summary>
    /// 	Print's the amounts for lines on the purchase order.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintAmount
    {
        get { return _purchaseOrderPrintAmount; }
        set
        {
            if (_purchaseOrderPrintAmount == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintAmount));
            _purchaseOrderPrintAmount = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintAmount));
        }
    }

    /// <summary>
    /// 	Print's the discounts for purchase order lines.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintDiscount
    {
        get { return _purchaseOrderPrintDiscount; }
        set
        {
            if (_purchaseOrderPrintDiscount == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintDiscount));
            _purchaseOrderPrintDiscount = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintDiscount));
        }
    }

    /// <summary>
    /// 	Print's the descriptions for purchase order lines.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintDescription
    {
        get { return _purchaseOrderPrintDescription; }
        set
        {
            if (_purchaseOrderPrintDescription == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintDescription));
            _purchaseOrderPrintDescription = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintDescription));
        }
    }

    [JsonProperty]

    [DataMember]
    public int PurchaseOrderDescriptionPosition
    {
        get { return _purchaseOrderDescriptionPosition; }
        set
        {
            if (_purchaseOrderDescriptionPosition == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderDescriptionPosition));
            _purchaseOrderDescriptionPosition = value;
            RaisePropertyChanged(nameof(PurchaseOrderDescriptionPosition));
        }
    }

    /// <summary>
    /// 	Print's the product codes for purchase order lines.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool PurchaseOrderPrintProductCode
    {
        get { return _purchaseOrderPrintProductCode; }
        set
        {
            // Product code has a switch only for purchase orders in this class, and it starts true
            // on new themes.
            if (_purchaseOrderPrintProductCode == value) return;
            RaisePropertyChanging(nameof(PurchaseOrderPrintProductCode));
            _purchaseOrderPrintProductCode = value;
            RaisePropertyChanged(nameof(PurchaseOrderPrintProductCode));
        }
    }

    /// <summary>
    /// Archiving only sets this flag. The relation properties above still find documents that use
    /// an archived theme.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool IsArchived
    {
        get { return _isArchived; }
        set
        {
            // Archiving raises the same changing and changed events as any other setting, so
            // listeners see it like any other edit.
            if (_isArchived == value) return;
            RaisePropertyChanging(nameof(IsArchived));
            _isArchived = value;
            RaisePropertyChanged(nameof(IsArchived));
        }
    }

    /// <summary>
    /// 	Whether Credit Card Payments are editable to the user.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool? CreditCardPaymentsEnabled
    {
		// Nullable like the other credit card settings, so null, meaning unset, stays distinct
		// from false. The constructor leaves all three null.
		get { return _creditCardPaymentsEnabled; }
        set
        {
			// With lifted equality on bool?, assigning null over null returns early. Any move
			// between null, false and true raises both events.
			if (_creditCardPaymentsEnabled == value) return;
            RaisePropertyChanging(nameof(CreditCardPaymentsEnabled));
			_creditCardPaymentsEnabled = value;
            RaisePropertyChanged(nameof(CreditCardPaymentsEnabled));
        }
    }

    /// <summary>
    /// 	Whether Credit Card Payments are enabled by default.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool? CreditCardPaymentsDefault
    {
		get { return _creditCardPaymentsDefault; }
		set
		{
            if (_creditCardPaymentsDefault == value) return;
			RaisePropertyChanging(nameof(CreditCardPaymentsDefault));
			_creditCardPaymentsDefault = value;
			RaisePropertyChanged(nameof(CreditCardPaymentsDefault));
		}
    }

    /// <summary>
    /// 	Whether Credit Card Payments apply surcharge by default.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public bool? CreditCardPaymentsDefaultSurcharge
    {
		get { return _creditCardPaymentsDefaultSurcharge; }
		set
		{
            // Stored independently of CreditCardPaymentsDefault and CreditCardPaymentsEnabled.
            // This class enforces no relationship among the three.
            if (_creditCardPaymentsDefaultSurcharge == value) return;
			RaisePropertyChanging(nameof(CreditCardPaymentsDefaultSurcharge));
			_creditCardPaymentsDefaultSurcharge = value;
			RaisePropertyChanged(nameof(CreditCardPaymentsDefaultSurcharge));
		}
    }

    [JsonProperty]

    [DataMember]
    public bool InvoicePaymentRemindersDefault
    {
        get { return _invoicePaymentRemindersDefault; }
        set
        {
            // Starts false on new themes, since the constructor does not assign it.
            if (_invoicePaymentRemindersDefault == value) return;
            RaisePropertyChanging(nameof(InvoicePaymentRemindersDefault));
            _invoicePaymentRemindersDefault = value;
            RaisePropertyChanged(nameof(InvoicePaymentRemindersDefault));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool InvoicePrintTaxAmount
    {
        get { return _invoicePrintTaxAmount; }
        set
        {
            // Once a stored value is loaded or a caller sets one, the constructor's country rule
            // no longer applies. This setter does no country check.
            if (_invoicePrintTaxAmount == value) return;
            RaisePropertyChanging(nameof(InvoicePrintTaxAmount));
            _invoicePrintTaxAmount = value;
            RaisePropertyChanged(nameof(InvoicePrintTaxAmount));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportJobNumber
    {
        get { return _jobServiceReportJobNumber; }
        set
        {
            // Header switch for the job number on the job service report. It starts true.
            if (_jobServiceReportJobNumber == value) return;
            RaisePropertyChanging(nameof(JobServiceReportJobNumber));
            _jobServiceReportJobNumber = value;
            RaisePropertyChanged(nameof(JobServiceReportJobNumber));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportCustomerLocation
    {
        get { return _jobServiceReportCustomerLocation; }
        set
        {
            // Starts true on new themes, whereas the invoice customer location switch starts
            // false.
            if (_jobServiceReportCustomerLocation == value) return;
            RaisePropertyChanging(nameof(JobServiceReportCustomerLocation));
            _jobServiceReportCustomerLocation = value;
            RaisePropertyChanged(nameof(JobServiceReportCustomerLocation));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportJobAddress
    {
        get { return _jobServiceReportJobAddress; }
        set
        {
            if (_jobServiceReportJobAddress == value) return;
            RaisePropertyChanging(nameof(JobServiceReportJobAddress));
            _jobServiceReportJobAddress = value;
            RaisePropertyChanged(nameof(JobServiceReportJobAddress));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportReference
    {
        get { return _jobServiceReportReference; }
        set
        {
            if (_jobServiceReportReference == value) return;
            RaisePropertyChanging(nameof(JobServiceReportReference));
            _jobServiceReportReference = value;
            RaisePropertyChanged(nameof(JobServiceReportReference));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportJobDescription
    {
        get { return _jobServiceReportJobDescription; }
        set
        {
            // Controls the job's own description. Task, cost and job note descriptions have their
            // own switches below.
            if (_jobServiceReportJobDescription == value) return;
            RaisePropertyChanging(nameof(JobServiceReportJobDescription));
            _jobServiceReportJobDescription = value;
            RaisePropertyChanged(nameof(JobServiceReportJobDescription));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportTaskName
    {
        get { return _jobServiceReportTaskName; }
        set
        {
            // Detail switch within the task section, stored independently of JobServiceReportTask.
            // Turning the section off keeps this value for when the section is turned back on.
            if (_jobServiceReportTaskName == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTaskName));
            _jobServiceReportTaskName = value;
            RaisePropertyChanged(nameof(JobServiceReportTaskName));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportTaskDescription
    {
        get { return _jobServiceReportTaskDescription; }
        set
        {
            if (_jobServiceReportTaskDescription == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTaskDescription));
            _jobServiceReportTaskDescription = value;
            RaisePropertyChanged(nameof(JobServiceReportTaskDescription));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportTaskStaffMember
    {
        get { return _jobServiceReportTaskStaffMember; }
        set
        {
            if (_jobServiceReportTaskStaffMember == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTaskStaffMember));
            _jobServiceReportTaskStaffMember = value;
            RaisePropertyChanged(nameof(JobServiceReportTaskStaffMember));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportTimesheetNote
    {
        get { return _jobServiceReportTimesheetNote; }
        set
        {
            // Detail switch within the timesheet section. This class keeps it independent of
            // JobServiceReportTimesheet.
            if (_jobServiceReportTimesheetNote == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTimesheetNote));
            _jobServiceReportTimesheetNote = value;
            RaisePropertyChanged(nameof(JobServiceReportTimesheetNote));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportCostDescription
    {
        get { return _jobServiceReportCostDescription; }
        set
        {
            // Detail switch within the cost section. This class keeps it independent of
            // JobServiceReportCost.
            if (_jobServiceReportCostDescription == value) return;
            RaisePropertyChanging(nameof(JobServiceReportCostDescription));
            _jobServiceReportCostDescription = value;
            RaisePropertyChanged(nameof(JobServiceReportCostDescription));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportCostQuantity
    {
        get { return _jobServiceReportCostQuantity; }
        set
        {
            if (_jobServiceReportCostQuantity == value) return;
            RaisePropertyChanging(nameof(JobServiceReportCostQuantity));
            _jobServiceReportCostQuantity = value;
            RaisePropertyChanged(nameof(JobServiceReportCostQuantity));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportJobNoteDescription
    {
        get { return _jobServiceReportJobNoteDescription; }
        set
        {
            if (_jobServiceReportJobNoteDescription == value) return;
            RaisePropertyChanging(nameof(JobServiceReportJobNoteDescription));
            _jobServiceReportJobNoteDescription = value;
            RaisePropertyChanged(nameof(JobServiceReportJobNoteDescription));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportJobNoteThumbnail
    {
        get { return _jobServiceReportJobNoteThumbnail; }
        set
        {
            // Detail switch within the job note section. This class keeps it independent of
            // JobServiceReportJobNote.
            if (_jobServiceReportJobNoteThumbnail == value) return;
            RaisePropertyChanging(nameof(JobServiceReportJobNoteThumbnail));
            _jobServiceReportJobNoteThumbnail = value;
            RaisePropertyChanged(nameof(JobServiceReportJobNoteThumbnail));
        }
    }

    [JsonProperty]

    [DataMember]
    public string JobServiceReportFooter
    {
        get { return _jobServiceReportFooter; }
        set
        {
            // The only job service report text without a default, so new themes start with it
            // null.
            if (_jobServiceReportFooter == value) return;
            RaisePropertyChanging(nameof(JobServiceReportFooter));
            _jobServiceReportFooter = value;
            RaisePropertyChanged(nameof(JobServiceReportFooter));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportTask
    {
        get { return _jobServiceReportTask; }
        set
        {
            // Section switch for tasks. The three task detail switches are stored separately and
            // keep their own values whatever this one holds.
            if (_jobServiceReportTask == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTask));
            _jobServiceReportTask = value;
            RaisePropertyChanged(nameof(JobServiceReportTask));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportTimesheet
    {
        get { return _jobServiceReportTimesheet; }
        set
        {
            // Section switch for timesheets. The staff member and note detail switches keep their
            // own values whatever this one holds.
            if (_jobServiceReportTimesheet == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTimesheet));
            _jobServiceReportTimesheet = value;
            RaisePropertyChanged(nameof(JobServiceReportTimesheet));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportCost
    {
        get { return _jobServiceReportCost; }
        set
        {
            // Section switch for costs. The description and quantity detail switches keep their
            // own values whatever this one holds.
            if (_jobServiceReportCost == value) return;
            RaisePropertyChanging(nameof(JobServiceReportCost));
            _jobServiceReportCost = value;
            RaisePropertyChanged(nameof(JobServiceReportCost));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportJobNote
    {
        get { return _jobServiceReportJobNote; }
        set
        {
            // Section switch for job notes. The description and thumbnail detail switches keep
            // their own values whatever this one holds.
            if (_jobServiceReportJobNote == value) return;
            RaisePropertyChanging(nameof(JobServiceReportJobNote));
            _jobServiceReportJobNote = value;
            RaisePropertyChanged(nameof(JobServiceReportJobNote));
        }
    }

    [JsonProperty]

    [DataMember]
    public string JobServiceReportTitle
    {
        get { return _jobServiceReportTitle; }
        set
        {
            // Seeded from AppStrings.JobServiceReport. The metadata requires this title and caps
            // it at 30 characters, but this setter checks neither.
            if (_jobServiceReportTitle == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTitle));
            _jobServiceReportTitle = value;
            RaisePropertyChanged(nameof(JobServiceReportTitle));
        }
    }

    [JsonProperty]

    [DataMember]
    public bool JobServiceReportTimesheetStaffMember
    {
        // Detail switch within the timesheet section. Like every report switch, it starts true on
        // new themes.
        get { return _jobServiceReportTimesheetStaffMember; }
        set
        {
            if (_jobServiceReportTimesheetStaffMember == value) return;
            RaisePropertyChanging(nameof(JobServiceReportTimesheetStaffMember));
            _jobServiceReportTimesheetStaffMember = value;
            RaisePropertyChanged(nameof(JobServiceReportTimesheetStaffMember));
        }
    }

    /// <summary>
    /// New themes default to BasicHtml.
    /// </summary>
    [JsonProperty]

    [DataMember]
    public DocumentTemplateType TemplateType
	{
		get { return _templateType; }
		set
		{
            // Enum values compare by their underlying number, so an undefined value cast to
            // DocumentTemplateType is stored and notified like a named one.
            if (_templateType == value) return;
			RaisePropertyChanging(nameof(TemplateType));
			_templateType = value;
			RaisePropertyChanged(nameof(TemplateType));
		}
	}

    [JsonProperty]

    [DataMember]
    public int AccentColour
    {
        get { return _accentColour; }
        set
        {
            // Because the value is an int, two colours are equal only when every packed bit
            // matches.
            if (_accentColour == value) return;
            RaisePropertyChanging(nameof(AccentColour));
            _accentColour = value;
            RaisePropertyChanged(nameof(AccentColour));
        }
    }

    /// <summary>
    /// Builds a fresh list on each read by scanning every customer in the DomainContext. The cost
    /// grows with the set size, and the result is a snapshot that later changes do not update. It
    /// requires an attached DomainContext; a detached entity throws on access.
    /// </summary>
    public IEnumerable<CustomerEntity> Customers
    {
        get
        {
            List<CustomerEntity> list = new List<CustomerEntity>();
            foreach (CustomerEntity current in DomainContext.GetEntitySet<CustomerEntity>())
            {
                // Key is always a Guid here because it returns Id.
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            // Returns an empty list, not null, when no customer uses this theme.
            return list;
        }
    }

    /// <summary>
    /// Same full-scan snapshot as Customers, over estimates whose DocumentFormatId matches this
    /// theme.
    /// </summary>
    public IEnumerable<EstimateEntity> Estimates
    {
        get
        {
            // Results follow the entity set's enumeration order, and no sorting happens here.
            List<EstimateEntity> list = new List<EstimateEntity>();
            foreach (EstimateEntity current in DomainContext.GetEntitySet<EstimateEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            // Returns an empty list, not null, when no estimate matches.
            return list;
        }
    }

    /// <summary>
    /// Same full-scan snapshot, over invoices using this theme.
    /// </summary>
    public IEnumerable<InvoiceEntity> Invoices
    {
        get
        {
            List<InvoiceEntity> list = new List<InvoiceEntity>();
            foreach (InvoiceEntity current in DomainContext.GetEntitySet<InvoiceEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    /// <summary>
    /// Same full-scan snapshot, over recurring invoices using this theme.
    /// </summary>
    public IEnumerable<RecurringInvoiceEntity> RecurringInvoices
    {
        get
        {
            List<RecurringInvoiceEntity> list = new List<RecurringInvoiceEntity>();
            foreach (RecurringInvoiceEntity current in DomainContext.GetEntitySet<RecurringInvoiceEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    /// <summary>
    /// Matches on DefaultDocumentFormatId rather than DocumentFormatId. The result is the option
    /// records that make this theme the default, which ties in with IsDefault.
    /// </summary>
    public IEnumerable<SystemOptionEntity> SystemOptions
    {
        get
        {
            // Every options record naming this theme is returned, while IsDefault looks only at
            // AppContext.Current.SystemOptions. The two can therefore disagree when the context
            // holds more than one options record.
            List<SystemOptionEntity> list = new List<SystemOptionEntity>();
            foreach (SystemOptionEntity current in DomainContext.GetEntitySet<SystemOptionEntity>())
            {
                if (current.DefaultDocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    /// <summary>
    /// Same full-scan snapshot, over suppliers using this theme.
    /// </summary>
    public IEnumerable<SupplierEntity> Suppliers
    {
        get
        {
            List<SupplierEntity> list = new List<SupplierEntity>();
            foreach (SupplierEntity current in DomainContext.GetEntitySet<SupplierEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    /// <summary>
    /// Same full-scan snapshot, over purchase orders using this theme.
    /// </summary>
    public IEnumerable<PurchaseOrderEntity> PurchaseOrders
    {
        get
        {
            List<PurchaseOrderEntity> list = new List<PurchaseOrderEntity>();
            foreach (PurchaseOrderEntity current in DomainContext.GetEntitySet<PurchaseOrderEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    /// <summary>
    /// Full-scan snapshot over invoice templates whose DocumentFormatId equals this theme's key. It
    /// needs an attached DomainContext and returns an empty list when none match.
    /// </summary>
    public IEnumerable<InvoiceTemplateEntity> InvoiceTemplates
    {
        get
        {
            List<InvoiceTemplateEntity> list = new List<InvoiceTemplateEntity>();
            foreach (InvoiceTemplateEntity current in DomainContext.GetEntitySet<InvoiceTemplateEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    /// <summary>
    /// Same scan over estimate templates. An empty result means no estimate template in the context
    /// points at this theme.
    /// </summary>
    public IEnumerable<EstimateTemplateEntity> EstimateTemplates
    {
        get
        {
            List<EstimateTemplateEntity> list = new List<EstimateTemplateEntity>();
            foreach (EstimateTemplateEntity current in DomainContext.GetEntitySet<EstimateTemplateEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    /// <summary>
    /// Same scan over job service reports, matching each report's DocumentFormatId against Key.
    /// </summary>
    public IEnumerable<JobServiceReportEntity> JobServiceReports
    {
        get
        {
            List<JobServiceReportEntity> list = new List<JobServiceReportEntity>();
            foreach (JobServiceReportEntity current in DomainContext.GetEntitySet<JobServiceReportEntity>())
            {
                if (current.DocumentFormatId != (Guid)Key) continue;
                list.Add(current);
            }
            return list;
        }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Intentionally empty, so changes to a theme raise no notifications on any parent collection.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
    }

    #endregion

    #region DocumentFormatEntity Metadata Class

    /// <summary>
    /// Carries only validation and display attributes, linked through the Metadata attribute on the
    /// entity. Its properties never hold data at run time.
    /// </summary>
    public class DocumentFormatEntityMetadata
    {
        #region Constructors, Destructors, Finalizers

        /// <summary>
        /// Empty parameterless constructor, since the class holds no state.
        /// </summary>
        public DocumentFormatEntityMetadata()
        {
        }

        #endregion

        #region Public Instance Properties

        /// <summary>
        /// The theme name is required and capped at 50 characters.
        /// </summary>
        [ValueRequired]
        [Length(50)]
        [Description(typeof(AppStrings), nameof(AppStrings.ThemeName))]
        public string Description { get; set; }

        /// <summary>
        /// Contact details are optional and capped at 1000 characters.
        /// </summary>
        [Length(1000)]
        [Description(typeof(AppStrings), nameof(AppStrings.ContactDetailsTitle))]
        public string ContactDetails { get; set; }

        /// <summary>
        /// All document titles are required and capped at 30 characters, so localized default
        /// titles must fit within that limit.
        /// </summary>
        [ValueRequired]
        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.InvoiceTitle))]
        public string InvoiceTitle { get; set; }

        /// <summary>
        /// Mirrors DraftInvoiceTitle on the entity by name and has the same required rule and
        /// 30-character cap as the final title.
        /// </summary>
        [ValueRequired]
        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.DraftInvoiceTitle))]
        public string DraftInvoiceTitle { get; set; }

        [ValueRequired]
        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.EstimateTitle))]
        public string EstimateTitle { get; set; }

        [ValueRequired]
        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.DraftEstimateTitle))]
        public string DraftEstimateTitle { get; set; }

        [ValueRequired]
        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.PurchaseOrderTitle))]
        public string PurchaseOrderTitle { get; set; }

        [ValueRequired]
        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.DraftPurchaseOrderTitle))]
        public string DraftPurchaseOrderTitle { get; set; }

        /// <summary>
        /// The constructor seeds this title from AppStrings.JobServiceReport, while the label here
        /// comes from AppStrings.JobServiceReportTitle. The seeded text is what must fit within 30
        /// characters.
        /// </summary>
        [ValueRequired]
        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.JobServiceReportTitle))]
        public string JobServiceReportTitle { get; set; }

        #endregion
    }

    #endregion
}
