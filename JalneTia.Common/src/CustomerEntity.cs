/*
 * Holds a customer's stored columns as change-notifying properties. Each setter compares with its
 * backing field, raises Changing, writes the field and raises Changed, and a few setters then call
 * a handler that refreshes dependent properties or re-resolves the typed TaxCalculationMethod and
 * DueDateScheduleType mirrors. The price group and document format are linked only by their Guid
 * foreign keys. The navigation properties resolve those keys through the attached DomainContext on
 * every read and write back only the key, and the key setters also notify the old and new parent's
 * Customers collection. Child collections such as notes, estimates, invoices, jobs and locations
 * are rebuilt on every read by filtering the context's full entity sets on CustomerId. Id must be
 * assigned before attaching, navigation assignment needs both entities in the same context, and
 * the Id-change handlers do nothing while detached or during a copy.
 */
using System;
using System.Collections.Generic;
using FC = JalneTia.Framework.FrameworkConstants;
using VR = System.ComponentModel.DataAnnotations.ValidationResult;
using JalneTia.Framework;
using Newtonsoft.Json;
using System.Linq;
using System.Runtime.Serialization;
using ES = JalneTia.EntityState;

namespace JalneTia
{
    [Metadata(typeof(CustomerEntityMetadata))]
    [CustomValidator(typeof(CustomerEntityValidator), "Validate")]
    public partial class CustomerEntity : Entity, IContact
    {
        #region ---- Metadata ----
        /// <summary>
        /// Validation and display metadata, applied through the Metadata attribute. Length limits
        /// are maximum characters per field.
        /// </summary>
        public class CustomerEntityMetadata
        {
            /// <summary>
            /// CustomerName is the only string in this metadata marked ValueRequired. Every other
            /// text field is limited by length only.
            /// </summary>
            [Length(100)]
            [ValueRequired]
            [Description(typeof(AppStrings), "CustomerName")]
            public string CustomerName { get; set; }

            /// <summary>
            /// The postal and physical blocks use the same limits: 100 characters for the street
            /// and 50 each for city, region, postal code and country. Latitude, longitude and place
            /// id carry no metadata.
            /// </summary>
            [Length(100)]
            [Description(typeof(AppStrings), "StreetAddress")]
            public string PostalAddressStreet { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "City")]
            public string PostalAddressCity { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "Region")]
            public string PostalAddressRegion { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "PostalCode")]
            public string PostalAddressPostalCode { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "Country")]
            public string PostalAddressCountry { get; set; }

            /// <summary>
            /// The physical block reuses the postal Description keys, so both address blocks show
            /// the same field labels.
            /// </summary>
            [Length(100)]
            [Description(typeof(AppStrings), "StreetAddress")]
            public string PhysicalAddressStreet { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "City")]
            public string PhysicalAddressCity { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "Region")]
            public string PhysicalAddressRegion { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "PostalCode")]
            public string PhysicalAddressPostalCode { get; set; }

            [Length(50)]
            [Description(typeof(AppStrings), "Country")]
            public string PhysicalAddressCountry { get; set; }
            /// <summary>
            /// The contact name allows 50 characters, more than the 30 allowed for each phone-style
            /// field below.
            /// </summary>
            [Length(50)]
            [Description(typeof(AppStrings), "Contact")]
            public string Contact { get; set; }

            /// <summary>
            /// Phone, fax and mobile numbers are each capped at 30 characters, and none of them is
            /// required.
            /// </summary>
            [Length(30)]
            [Description(typeof(AppStrings), "PhoneNumber")]
            public string PhoneNumber { get; set; }

            [Length(30)]
            [Description(typeof(AppStrings), "FaxNumber")]
            public string FaxNumber { get; set; }

            [Length(30)]
            [Description(typeof(AppStrings), "Mobile")]
            public string MobileNumber { get; set; }

            /// <summary>
            /// Allows several addresses in one field. The two numbers are limits passed to the
            /// MultipleEmails validator.
            /// </summary>
            [MultipleEmails(10, 70)]
            [Description(typeof(AppStrings), "Email")]
            public string Email { get; set; }

            /// <summary>
            /// A customer must reference a price group, a document format and a tax method before
            /// it validates.
            /// </summary>
            [ValueRequired]
            [Description(typeof(AppStrings), "PriceGroup")]
            public PriceGroupEntity PriceGroup { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), "DocumentFormat")]
            public DocumentFormatEntity DocumentFormat { get; set; }

            /// <summary>
            /// The Description key names the Id column, but the rule sits on the typed
            /// TaxCalculationMethod property, so validation sees the resolved method rather than
            /// the raw int.
            /// </summary>
            [ValueRequired]
            [Description(typeof(AppStrings), "TaxCalculationMethodId")]
            public TaxCalculationMethod TaxCalculationMethod { get; set; }

            /// <summary>
            /// Custom1 to Custom4 are free-form fields capped at 100 characters, with no other
            /// rule.
            /// </summary>
            [Length(100)]
            [Description(typeof(AppStrings), "Custom1")]
            public string Custom1 { get; set; }

            [Length(100)]
            [Description(typeof(AppStrings), "Custom2")]
            public string Custom2 { get; set; }

            [Length(100)]
            [Description(typeof(AppStrings), "Custom3")]
            public string Custom3 { get; set; }

            [Length(100)]
            [Description(typeof(AppStrings), "Custom4")]
            public string Custom4 { get; set; }
        }

        #endregion --------

        #region ---- Fields ----

        /// <summary>
        /// Backing fields hold the raw column values. Every setter compares against its field first
        /// and returns early when nothing changes, so repeated writes of the same value raise no
        /// events.
        /// </summary>
        private Guid _Id;
        private string _CustomerName;
        private string _PostalAddressStreet;
        private string _PostalAddressCity;
        private string _PostalAddressRegion;
        private string _PostalAddressPostalCode;
        private string _PostalAddressCountry;
        /// <summary>
        /// The coordinates and place ids are nullable so that an address with no Location, or a
        /// cleared address, stores no position at all. The GeoAddress setters write null here in
        /// those cases.
        /// </summary>
        private double? _postalAddressLatitude;
        private double? _postalAddressLongitude;
        private string _postalAddressPlaceId;
        private string _PhysicalAddressStreet;
        private string _PhysicalAddressCity;
        private string _PhysicalAddressRegion;
        private string _PhysicalAddressPostalCode;
        private string _PhysicalAddressCountry;
        private double? _physicalAddressLatitude;
        private double? _physicalAddressLongitude;
        private string _physicalAddressPlaceId;
        private string _Contact;
        private string _PhoneNumber;
        private string _FaxNumber;
        private string _MobileNumber;
        private string _Email;
        private bool _IsTaxExempt;
        /// <summary>
        /// Starts at 0 on a new entity, and CreateTaxCalculationMethod resolves 0 to null until a
        /// method is chosen.
        /// </summary>
        private int _TaxCalculationMethodId;
        private int? _DueDateScheduleTypeId;
        /// <summary>
        /// The meaning depends on the schedule type: a day count under DaysAfterInvoiceDate, or the
        /// Id of a RecurringDayOfMonth under the two fixed-day types.
        /// </summary>
        private int? _DueDateOrdinal;
        private string _ExternalId;
        private string _Custom1;
        private string _Custom2;
        private string _Custom3;
        private string _Custom4;
        private DateTime _CreatedOn;
        private string _CreatedBy;
        private bool _IsArchived;
        /// <summary>
        /// Guid.Empty in either foreign key means no parent. The navigation getters return null for
        /// it without querying the context.
        /// </summary>
        private Guid _PriceGroupId;
        private Guid _DocumentFormatId;
        private bool? _cisEnabled;
        private bool? _drcEnabled;

        #endregion --------

        #region ---- Properties ----

        /// <summary>
        /// The entity key is the Guid Id. The child collections below cast Key back to Guid when
        /// they match rows.
        /// </summary>
        public override object Key
        {
            // Returns the Id boxed as object, so each child-collection filter below unboxes it
            // again for every row it compares.
            get { return Id; }
        }

        /// <summary>
        /// Only the stored columns carry these serialization attributes. The typed wrappers such as
        /// InvoiceEmailModeEnum and the navigation properties do not.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return _Id; }
            set
            {
                // The equality test comes before the DomainContext check, so writing the same Id
                // again on an attached entity returns quietly instead of throwing.
                if (_Id == value)
                    return;

                // The key is frozen once the entity is attached to a DomainContext, because the
                // context indexes entities by it. Assign Id before attaching.
                if (DomainContext != null)
                    throw new Exception(KeyPropertyChangeError);

                // Changing is raised before the field is written and Changed after it, so a
                // Changing listener still reads the old Id.
                RaisePropertyChanging("Id");
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        [JsonProperty]
        [DataMember]
        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                // String == compares by value, so assigning an equal but separate string instance
                // raises no events.
                if (_CustomerName == value)
                    return;

                RaisePropertyChanging("CustomerName");
                _CustomerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }

        /// <summary>
        /// The postal columns have no change hook. PostalGeoAddress notices edits to them only on
        /// its next read, by comparing its cached object with the current values.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string PostalAddressStreet
        {
            get { return _PostalAddressStreet; }
            set
            {
                if (_PostalAddressStreet == value)
                    return;

                RaisePropertyChanging("PostalAddressStreet");
                _PostalAddressStreet = value;
                RaisePropertyChanged("PostalAddressStreet");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PostalAddressCity
        {
            get { return _PostalAddressCity; }
            set
            {
                if (_PostalAddressCity == value)
                    return;

                RaisePropertyChanging("PostalAddressCity");
                _PostalAddressCity = value;
                RaisePropertyChanged("PostalAddressCity");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PostalAddressRegion
        {
            get { return _PostalAddressRegion; }
            set
            {
                if (_PostalAddressRegion == value)
                    return;

                RaisePropertyChanging("PostalAddressRegion");
                _PostalAddressRegion = value;
                RaisePropertyChanged("PostalAddressRegion");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PostalAddressPostalCode
        {
            get { return _PostalAddressPostalCode; }
            set
            {
                if (_PostalAddressPostalCode == value)
                    return;

                RaisePropertyChanging("PostalAddressPostalCode");
                _PostalAddressPostalCode = value;
                RaisePropertyChanged("PostalAddressPostalCode");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PostalAddressCountry
        {
            get { return _PostalAddressCountry; }
            set
            {
                if (_PostalAddressCountry == value)
                    return;

                RaisePropertyChanging("PostalAddressCountry");
                _PostalAddressCountry = value;
                RaisePropertyChanged("PostalAddressCountry");
            }
        }

        /// <summary>
        /// Lifted double? equality treats null as equal only to null, so clearing a coordinate that
        /// is already null raises nothing.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public double? PostalAddressLatitude
        {
            get { return _postalAddressLatitude; }
            set
            {
                if (_postalAddressLatitude == value)
                    return;

                RaisePropertyChanging(nameof(PostalAddressLatitude));
                _postalAddressLatitude = value;
                RaisePropertyChanged(nameof(PostalAddressLatitude));
            }
        }

        [JsonProperty]
        [DataMember]
        public double? PostalAddressLongitude
        {
            get { return _postalAddressLongitude; }
            set
            {
                if (_postalAddressLongitude == value)
                    return;

                RaisePropertyChanging(nameof(PostalAddressLongitude));
                _postalAddressLongitude = value;
                RaisePropertyChanged(nameof(PostalAddressLongitude));
            }
        }

        [JsonProperty]
        [DataMember]
        public string PostalAddressPlaceId
        {
            get { return _postalAddressPlaceId; }
            set
            {
                if (_postalAddressPlaceId == value)
                    return;

                RaisePropertyChanging("PostalAddressPlaceId");
                _postalAddressPlaceId = value;
                RaisePropertyChanged("PostalAddressPlaceId");
            }
        }

        /// <summary>
        /// Like the postal columns, the physical ones are compared against the PhysicalGeoAddress
        /// cache only when that property is read.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string PhysicalAddressStreet
        {
            get { return _PhysicalAddressStreet; }
            set
            {
                if (_PhysicalAddressStreet == value)
                    return;

                RaisePropertyChanging("PhysicalAddressStreet");
                _PhysicalAddressStreet = value;
                RaisePropertyChanged("PhysicalAddressStreet");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PhysicalAddressCity
        {
            get { return _PhysicalAddressCity; }
            set
            {
                if (_PhysicalAddressCity == value)
                    return;

                RaisePropertyChanging("PhysicalAddressCity");
                _PhysicalAddressCity = value;
                RaisePropertyChanged("PhysicalAddressCity");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PhysicalAddressRegion
        {
            get { return _PhysicalAddressRegion; }
            set
            {
                if (_PhysicalAddressRegion == value)
                    return;

                RaisePropertyChanging("PhysicalAddressRegion");
                _PhysicalAddressRegion = value;
                RaisePropertyChanged("PhysicalAddressRegion");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PhysicalAddressPostalCode
        {
            get { return _PhysicalAddressPostalCode; }
            set
            {
                if (_PhysicalAddressPostalCode == value)
                    return;

                RaisePropertyChanging("PhysicalAddressPostalCode");
                _PhysicalAddressPostalCode = value;
                RaisePropertyChanged("PhysicalAddressPostalCode");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PhysicalAddressCountry
        {
            get { return _PhysicalAddressCountry; }
            set
            {
                if (_PhysicalAddressCountry == value)
                    return;

                RaisePropertyChanging("PhysicalAddressCountry");
                _PhysicalAddressCountry = value;
                RaisePropertyChanged("PhysicalAddressCountry");
            }
        }

        [JsonProperty]
        [DataMember]
        public double? PhysicalAddressLatitude
        {
            get { return _physicalAddressLatitude; }
            set
            {
                if (_physicalAddressLatitude == value)
                    return;

                RaisePropertyChanging(nameof(PhysicalAddressLatitude));
                _physicalAddressLatitude = value;
                RaisePropertyChanged(nameof(PhysicalAddressLatitude));
            }
        }

        [JsonProperty]
        [DataMember]
        public double? PhysicalAddressLongitude
        {
            get { return _physicalAddressLongitude; }
            set
            {
                if (_physicalAddressLongitude == value)
                    return;

                RaisePropertyChanging(nameof(PhysicalAddressLongitude));
                _physicalAddressLongitude = value;
                RaisePropertyChanged(nameof(PhysicalAddressLongitude));
            }
        }

        [JsonProperty]
        [DataMember]
        public string PhysicalAddressPlaceId
        {
            get { return _physicalAddressPlaceId; }
            set
            {
                if (_physicalAddressPlaceId == value)
                    return;

                RaisePropertyChanging("PhysicalAddressPlaceId");
                _physicalAddressPlaceId = value;
                RaisePropertyChanged("PhysicalAddressPlaceId");
            }
        }

        [JsonProperty]
        [DataMember]
        public string Contact
        {
            get { return _Contact; }
            set
            {
                if (_Contact == value)
                    return;

                RaisePropertyChanging("Contact");
                _Contact = value;
                RaisePropertyChanged("Contact");
            }
        }

        [JsonProperty]
        [DataMember]
        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set
            {
                if (_PhoneNumber == value)
                    return;

                RaisePropertyChanging("PhoneNumber");
                _PhoneNumber = value;
                RaisePropertyChanged("PhoneNumber");

                // Keeps CallingPhoneNumber bindings current.
                OnPhoneNumberChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public string FaxNumber
        {
            get { return _FaxNumber; }
            set
            {
                if (_FaxNumber == value)
                    return;

                RaisePropertyChanging("FaxNumber");
                _FaxNumber = value;
                RaisePropertyChanged("FaxNumber");
            }
        }

        [JsonProperty]
        [DataMember]
        public string MobileNumber
        {
            get { return _MobileNumber; }
            set
            {
                if (_MobileNumber == value)
                    return;

                RaisePropertyChanging("MobileNumber");
                _MobileNumber = value;
                RaisePropertyChanged("MobileNumber");

                // Mobile has priority in CallingPhoneNumber, so a change here can switch the
                // number it returns. For example, clearing the mobile makes it fall back to
                // PhoneNumber.
                OnMobileNumberChanged();
            }
        }

        /// <summary>
        /// The field may hold several addresses. Only the MultipleEmails rule in the metadata
        /// checks them, not this setter.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Email
        {
            get { return _Email; }
            set
            {
                if (_Email == value)
                    return;

                RaisePropertyChanging("Email");
                _Email = value;
                RaisePropertyChanged("Email");
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IsTaxExempt
        {
            get { return _IsTaxExempt; }
            set
            {
                if (_IsTaxExempt == value)
                    return;

                RaisePropertyChanging("IsTaxExempt");
                _IsTaxExempt = value;
                RaisePropertyChanged("IsTaxExempt");
            }
        }

        [JsonProperty]
        [DataMember]
        public int TaxCalculationMethodId
        {
            get { return _TaxCalculationMethodId; }
            set
            {
                // The handler runs only after the new Id is stored and Changed is raised, so it
                // resolves the method from the new value.
                if (_TaxCalculationMethodId == value)
                    return;

                RaisePropertyChanging("TaxCalculationMethodId");
                _TaxCalculationMethodId = value;
                RaisePropertyChanged("TaxCalculationMethodId");

                // Re-resolves the typed TaxCalculationMethod from the new Id.
                OnTaxCalculationMethodIdChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public int? DueDateScheduleTypeId
        {
            get { return _DueDateScheduleTypeId; }
            set
            {
                // Lifted int? equality: null equals only null, so going from no schedule to a
                // type, or back to none, always counts as a change and runs the handler.
                if (_DueDateScheduleTypeId == value)
                    return;

                RaisePropertyChanging("DueDateScheduleTypeId");
                _DueDateScheduleTypeId = value;
                RaisePropertyChanged("DueDateScheduleTypeId");

                // Resets the due-date ordinal to suit the newly chosen schedule.
                OnDueDateScheduleTypeIdChanged();
            }
        }

        /// <summary>
        /// No handler follows this setter. DueDateDayOfMonth reads the ordinal afresh on every get.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int? DueDateOrdinal
        {
            get { return _DueDateOrdinal; }
            set
            {
                if (_DueDateOrdinal == value)
                    return;

                RaisePropertyChanging("DueDateOrdinal");
                _DueDateOrdinal = value;
                RaisePropertyChanged("DueDateOrdinal");
            }
        }

        [JsonProperty]
        [DataMember]
        public string ExternalId
        {
            get { return _ExternalId; }
            set
            {
                if (_ExternalId == value)
                    return;

                RaisePropertyChanging("ExternalId");
                _ExternalId = value;
                RaisePropertyChanged("ExternalId");
            }
        }

        [JsonProperty]
        [DataMember]
        public string Custom1
        {
            get { return _Custom1; }
            set
            {
                if (_Custom1 == value)
                    return;

                RaisePropertyChanging("Custom1");
                _Custom1 = value;
                RaisePropertyChanged("Custom1");
            }
        }

        [JsonProperty]
        [DataMember]
        public string Custom2
        {
            get { return _Custom2; }
            set
            {
                if (_Custom2 == value)
                    return;

                RaisePropertyChanging("Custom2");
                _Custom2 = value;
                RaisePropertyChanged("Custom2");
            }
        }

        [JsonProperty]
        [DataMember]
        public string Custom3
        {
            get { return _Custom3; }
            set
            {
                if (_Custom3 == value)
                    return;

                RaisePropertyChanging("Custom3");
                _Custom3 = value;
                RaisePropertyChanged("Custom3");
            }
        }

        [JsonProperty]
        [DataMember]
        public string Custom4
        {
            get { return _Custom4; }
            set
            {
                if (_Custom4 == value)
                    return;

                RaisePropertyChanging("Custom4");
                _Custom4 = value;
                RaisePropertyChanged("Custom4");
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set
            {
                // DateTime == compares ticks only, so a value that differs only in Kind counts as
                // unchanged and is not stored.
                if (_CreatedOn == value)
                    return;

                RaisePropertyChanging("CreatedOn");
                _CreatedOn = value;
                RaisePropertyChanged("CreatedOn");
            }
        }

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set
            {
                if (_CreatedBy == value)
                    return;

                RaisePropertyChanging("CreatedBy");
                _CreatedBy = value;
                RaisePropertyChanged("CreatedBy");
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IsArchived
        {
            get { return _IsArchived; }
            set
            {
                if (_IsArchived == value)
                    return;

                RaisePropertyChanging("IsArchived");
                _IsArchived = value;
                RaisePropertyChanged("IsArchived");
                // CanUpdate derives from IsArchived, so its change is raised here.
                OnIsArchivedChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid PriceGroupId
        {
            get { return _PriceGroupId; }
            set
            {
                // Changing the foreign key moves this customer between two price groups' Customers
                // collections. Both parents are notified as well as this entity.
                if (_PriceGroupId == value)
                    return;

                // Retrieve entities that might be associated with the old and new keys
                PriceGroupEntity priceGroupEntityOld = (DomainContext == null) ? (null) : (DomainContext.FindEntityByKey(typeof(PriceGroupEntity), _PriceGroupId) as PriceGroupEntity);
                // Either lookup is null when detached, or when that key is not loaded, for example
                // Guid.Empty. Null parents are simply not notified.
                PriceGroupEntity priceGroupEntityNew = (DomainContext == null) ? (null) : (DomainContext.FindEntityByKey(typeof(PriceGroupEntity), value) as PriceGroupEntity);

                // Update the key
                RaisePropertyChanging("PriceGroupId");
                // Every Changing event is raised before the key is written and every Changed event
                // after it, so listeners see the old state and then the new one.
                RaisePropertyChanging("PriceGroup");

                // When both keys resolve, the old group loses this customer and the new group
                // gains it. Each parent hears Changing now and Changed after the write.
                if (priceGroupEntityOld != null)
                {
                    priceGroupEntityOld.RaisePropertyChanging("Customers");
                }

                if (priceGroupEntityNew != null)
                {
                    priceGroupEntityNew.RaisePropertyChanging("Customers");
                }

                // This assignment is the only state change in the setter. PriceGroup has no field
                // of its own because its getter resolves from this key.
                _PriceGroupId = value;

                RaisePropertyChanged("PriceGroupId");
                RaisePropertyChanged("PriceGroup");

                if (priceGroupEntityOld != null)
                {
                    priceGroupEntityOld.RaisePropertyChanged("Customers");
                }

                if (priceGroupEntityNew != null)
                {
                    priceGroupEntityNew.RaisePropertyChanged("Customers");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid DocumentFormatId
        {
            get { return _DocumentFormatId; }
            set
            {
                // Same parent notification as PriceGroupId, for DocumentFormat's Customers
                // collection.
                if (_DocumentFormatId == value)
                    return;

                // Retrieve entities that might be associated with the old and new keys
                DocumentFormatEntity documentFormatEntityOld = (DomainContext == null) ? (null) : (DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), _DocumentFormatId) as DocumentFormatEntity);
                // Both lookups happen before the write because afterwards the old parent could no
                // longer be found through the old key.
                DocumentFormatEntity documentFormatEntityNew = (DomainContext == null) ? (null) : (DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), value) as DocumentFormatEntity);

                // Update the key
                RaisePropertyChanging("DocumentFormatId");
                RaisePropertyChanging("DocumentFormat");

                if (documentFormatEntityOld != null)
                {
                    documentFormatEntityOld.RaisePropertyChanging("Customers");
                }

                if (documentFormatEntityNew != null)
                {
                    documentFormatEntityNew.RaisePropertyChanging("Customers");
                }

                // Example: moving from format A to format B raises four Changing events
                // (DocumentFormatId and DocumentFormat on this entity, then Customers on A and on
                // B) before this line, and the matching four Changed events after it.
                _DocumentFormatId = value;

                RaisePropertyChanged("DocumentFormatId");
                RaisePropertyChanged("DocumentFormat");

                if (documentFormatEntityOld != null)
                {
                    documentFormatEntityOld.RaisePropertyChanged("Customers");
                }

                if (documentFormatEntityNew != null)
                {
                    documentFormatEntityNew.RaisePropertyChanged("Customers");
                }
            }
        }

        /// <summary>
        /// Int-backed for storage. InvoiceEmailModeEnum gives the typed view, and the cast does not
        /// check that the value is a defined enum member.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public int InvoiceEmailMode
        {
            get { return _invoiceEmailMode; }
            set
            {
                if (_invoiceEmailMode == value)
                    return;

                RaisePropertyChanging("InvoiceEmailMode");
                _invoiceEmailMode = value;
                RaisePropertyChanged("InvoiceEmailMode");
            }
        }

        /// <summary>
        /// Both directions go through InvoiceEmailMode, so the equality check and the events come
        /// from that setter. No change is raised under this wrapper's own name.
        /// </summary>
        public EmailModeType InvoiceEmailModeEnum
        {
            get { return (EmailModeType)InvoiceEmailMode; }
            set { InvoiceEmailMode = (int)value; }
        }

        [JsonProperty]
        [DataMember]
        public int EstimateEmailMode
        {
            get { return _estimateEmailMode; }
            set
            {
                if (_estimateEmailMode == value)
                    return;

                RaisePropertyChanging("EstimateEmailMode");
                _estimateEmailMode = value;
                RaisePropertyChanged("EstimateEmailMode");
            }
        }

        /// <summary>
        /// As with InvoiceEmailModeEnum, a new customer reads here as (EmailModeType)3 from the
        /// field default until a mode is chosen.
        /// </summary>
        public EmailModeType EstimateEmailModeEnum
        {
            get { return (EmailModeType)EstimateEmailMode; }
            set { EstimateEmailMode = (int)value; }
        }

        [JsonProperty]
        [DataMember]
        public EmailModeType JobServiceReportEmailMode
        {
            // This column is enum-typed and starts at LinkOnly from its field initialiser, while
            // the two int-backed modes start at 3.
            get => _jobServiceReportEmailMode;
            set
            {
                if (_jobServiceReportEmailMode == value)
                    return;

                RaisePropertyChanging(nameof(JobServiceReportEmailMode));
                _jobServiceReportEmailMode = value;
                RaisePropertyChanged(nameof(JobServiceReportEmailMode));
            }
        }

        [JsonProperty]
        [DataMember]
        public EmailModeType FormEmailMode
        {
            get => _formEmailMode;
            set
            {
                if (_formEmailMode == value)
                    return;

                RaisePropertyChanging(nameof(FormEmailMode));
                _formEmailMode = value;
                RaisePropertyChanged(nameof(FormEmailMode));
            }
        }

        [JsonProperty]
        [DataMember]
        public bool? CISEnabled
        {
            get { return _cisEnabled; }
            set
            {
                // Nullable: null means never set. The computed flags treat null as false.
                if (_cisEnabled == value)
                    return;

                RaisePropertyChanging("CISEnabled");
                _cisEnabled = value;
                RaisePropertyChanged("CISEnabled");
                // Under Xero the handler can set DRCEnabled, whose own handler raises
                // DRCEnabledOption, before the two reverse-charge flags are raised. One CIS change
                // can therefore produce several notifications besides its own.
                OnCISEnabledChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public bool? DRCEnabled
        {
            get { return _drcEnabled; }
            set
            {
                if (_drcEnabled == value)
                    return;

                RaisePropertyChanging(nameof(DRCEnabled));
                _drcEnabled = value;
                RaisePropertyChanged(nameof(DRCEnabled));
                OnDRCEnabledChanged();
            }
        }

        public PriceGroupEntity PriceGroup
        {
            get
            {
                // Resolved from the key on every read rather than held. It is null when detached
                // or when the key is Guid.Empty, even if a group exists elsewhere.
                return (DomainContext == null || this.PriceGroupId == default(Guid)) ? (null) : (DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), this.PriceGroupId)));
            }
            // Assignment works through PriceGroupId, so the parent collection notifications come
            // from that setter. The PriceGroup Changed raised at the end follows the one
            // PriceGroupId already raised.
            set
            {
                // The comparison resolves the current entity through the DomainContext first.
                if (this.PriceGroup == value)
                    return;

                // While this customer is detached the getter returns null. Assigning null then
                // stops at the equality check and leaves PriceGroupId as it was, and assigning a
                // non-null group throws below.
                if (value != null)
                {
                    // Both entities must live in the same attached DomainContext. Otherwise the
                    // key would point into a context that this entity does not read from.
                    if (((value.DomainContext == null) || (this.DomainContext == null)) || (value.DomainContext != this.DomainContext))
                        throw new Exception(NavigationPropertyDomainContextError);

                    // The unbox cast needs the group's Key to be a Guid. Any other key type throws
                    // InvalidCastException here.
                    this.PriceGroupId = (Guid)value.Key;
                }
                else
                {
                    // Clearing stores Guid.Empty. The getter then returns null and validation
                    // flags the missing value.
                    this.PriceGroupId = default(Guid);
                }

                RaisePropertyChanged("PriceGroup");
            }
        }

        public DocumentFormatEntity DocumentFormat
        {
            get
            {
                // Same rule as PriceGroup: a detached customer or a Guid.Empty key reads as null.
                return (DomainContext == null || this.DocumentFormatId == default(Guid)) ? (null) : (DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), this.DocumentFormatId)));
            }
            set
            {
                // As with PriceGroup, detached reads are null, so assigning null while detached
                // returns here without touching DocumentFormatId.
                if (this.DocumentFormat == value)
                    return;

                if (value != null)
                {
                    // Throws for a detached format, a detached customer, or a format held in a
                    // different context than this customer.
                    if (((value.DomainContext == null) || (this.DomainContext == null)) || (value.DomainContext != this.DomainContext))
                        throw new Exception(NavigationPropertyDomainContextError);

                    this.DocumentFormatId = (Guid)value.Key;
                }
                else
                {
                    this.DocumentFormatId = default(Guid);
                }

                RaisePropertyChanged("DocumentFormat");
            }
        }

        /// <summary>
        /// Scans the whole CustomerNoteEntity set on every read, so cost grows with all notes
        /// loaded, not just this customer's. Requires an attached DomainContext. The result is
        /// oldest first.
        /// </summary>
        public IEnumerable<CustomerNoteEntity> CustomerNotes
        {
            get
            {
                List<CustomerNoteEntity> customerNotes = new List<CustomerNoteEntity>();
                foreach (CustomerNoteEntity customerNote in DomainContext.GetEntitySet<CustomerNoteEntity>())
                {
                    // Example: a new customer whose Id is still Guid.Empty collects every loaded
                    // note whose CustomerId is also Guid.Empty.
                    if (customerNote.CustomerId == (Guid)Key)
                    {
                        customerNotes.Add(customerNote);
                    }
                }
                IEnumerable<CustomerNoteEntity> sortedCustomerNotes = customerNotes;
                // sortedCustomerNotes starts as the raw list so that it still holds a value if the
                // hook leaves it alone. Here the hook always replaces it with the CreatedOn
                // ordering.
                OnSortCustomerNotes(customerNotes, ref sortedCustomerNotes);
                return sortedCustomerNotes;
            }
        }

        /// <summary>
        /// Each of these child collections filters the full set by CustomerId and returns a fresh,
        /// unsorted list per read. Cache the result when enumerating it repeatedly.
        /// </summary>
        public IEnumerable<EstimateEntity> Estimates
        {
            get
            {
                List<EstimateEntity> estimates = new List<EstimateEntity>();
                foreach (EstimateEntity estimate in DomainContext.GetEntitySet<EstimateEntity>())
                {
                    if (estimate.CustomerId == (Guid)Key)
                    {
                        estimates.Add(estimate);
                    }
                }
                // The list is filled before it is returned, so callers get a snapshot. Estimates
                // added to the context afterwards appear only on the next read.
                return estimates;
            }
        }

        public IEnumerable<InvoiceEntity> Invoices
        {
            get
            {
                List<InvoiceEntity> invoices = new List<InvoiceEntity>();
                foreach (InvoiceEntity invoice in DomainContext.GetEntitySet<InvoiceEntity>())
                {
                    if (invoice.CustomerId == (Guid)Key)
                    {
                        invoices.Add(invoice);
                    }
                }
                // Unlike notes and locations, this set is not sorted, so invoices come back in the
                // order GetEntitySet yields them.
                return invoices;
            }
        }

        public IEnumerable<JobEntity> Jobs
        {
            get
            {
                List<JobEntity> jobs = new List<JobEntity>();
                foreach (JobEntity job in DomainContext.GetEntitySet<JobEntity>())
                {
                    if (job.CustomerId == (Guid)Key)
                    {
                        jobs.Add(job);
                    }
                }
                // A snapshot like Estimates. Repeated enumeration of one result repeats no scan,
                // but each property read scans the full job set again.
                return jobs;
            }
        }

        public IEnumerable<RecurringInvoiceEntity> RecurringInvoices
        {
            get
            {
                List<RecurringInvoiceEntity> recurringInvoices = new List<RecurringInvoiceEntity>();
                foreach (RecurringInvoiceEntity recurringInvoice in DomainContext.GetEntitySet<RecurringInvoiceEntity>())
                {
                    if (recurringInvoice.CustomerId == (Guid)Key)
                    {
                        recurringInvoices.Add(recurringInvoice);
                    }
                }
                return recurringInvoices;
            }
        }

        public IEnumerable<RecurringJobEntity> RecurringJobs
        {
            get
            {
                List<RecurringJobEntity> recurringJobs = new List<RecurringJobEntity>();
                foreach (RecurringJobEntity recurringJob in DomainContext.GetEntitySet<RecurringJobEntity>())
                {
                    if (recurringJob.CustomerId == (Guid)Key)
                    {
                        recurringJobs.Add(recurringJob);
                    }
                }
                return recurringJobs;
            }
        }

        /// <summary>
        /// Includes archived locations. Use ActiveCustomerLocations to exclude them. The result is
        /// ordered by LocationName.
        /// </summary>
        public IEnumerable<CustomerLocationEntity> CustomerLocations
        {
            get
            {
                List<CustomerLocationEntity> customerLocations = new List<CustomerLocationEntity>();
                foreach (CustomerLocationEntity customerLocation in DomainContext.GetEntitySet<CustomerLocationEntity>())
                {
                    if (customerLocation.CustomerId == (Guid)Key)
                    {
                        customerLocations.Add(customerLocation);
                    }
                }
                IEnumerable<CustomerLocationEntity> sortedCustomerLocations = customerLocations;
                // The list is filled now, but OrderBy is deferred. The result holds the locations
                // present at this read and sorts them again each time it is enumerated.
                OnSortCustomerLocations(customerLocations, ref sortedCustomerLocations);
                return sortedCustomerLocations;
            }
        }

        public IEnumerable<CustomerNoteAttachmentEntity> CustomerNoteAttachments
        {
            get
            {
                List<CustomerNoteAttachmentEntity> customerNoteAttachments = new List<CustomerNoteAttachmentEntity>();
                foreach (CustomerNoteAttachmentEntity customerNoteAttachment in DomainContext.GetEntitySet<CustomerNoteAttachmentEntity>())
                {
                    if (customerNoteAttachment.CustomerId == (Guid)Key)
                    {
                        customerNoteAttachments.Add(customerNoteAttachment);
                    }
                }
                // Returned unsorted and unfiltered by archive state. Only the CustomerId match
                // decides membership.
                return customerNoteAttachments;
            }
        }

        #endregion --------

        #region ---- Constructors ----

        /// <summary>
        /// Only the base constructor runs. Field initialisers supply the email-mode defaults, and
        /// every other field starts at its type's default, such as Guid.Empty for Id and both
        /// foreign keys.
        /// </summary>
        public CustomerEntity()
            : base()
        {
        }

        #endregion --------

        #region ---- Framework Plumbing ----

        /// <summary>
        /// When this entity is attached or detached, both referenced parents get a Customers
        /// collection change.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Passes the raw keys held at the time of the call rather than going through the
            // navigation getters.
            RaiseParentCollectionChanged(context, _PriceGroupId, typeof(PriceGroupEntity), "Customers");
            RaiseParentCollectionChanged(context, _DocumentFormatId, typeof(DocumentFormatEntity), "Customers");
        }

        #endregion --------

        #region ---- Event Handlers ----

        private void OnPhoneNumberChanged()
        {
            // CallingPhoneNumber has no field, so listeners learn of its changes only through this
            // raise and the one for MobileNumber.
            RaisePropertyChanged("CallingPhoneNumber");
        }

        private void OnMobileNumberChanged()
        {
            RaisePropertyChanged("CallingPhoneNumber");
        }

        private void OnTaxCalculationMethodIdChanged()
        {
            // Skipped while detached or during a copy. In those cases the typed method is set by
            // OnLoaded or by the copy itself, and re-resolving would fire extra events.
            if (DomainContext == null || InCopyOperation) return;

            // Example: setting the Id to a value with no match resolves to null, which writes the
            // Id back as 0. The handler then resolves 0 to null, finds it equal to the stored null
            // and stops.
            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);
        }

        private void OnDueDateScheduleTypeIdChanged()
        {
            if (DomainContext == null || InCopyOperation) return;

            // With no resolved type there is nothing to reset. For a fixed-day type, clearing
            // DueDateDayOfMonth sets the ordinal to 0.
            if(DueDateScheduleType != null )
            {
                // The DueDateDayOfMonth setter compares with 0, so an ordinal already at 0 raises
                // nothing, while a null ordinal differs from 0 and is written as 0.
                DueDateDayOfMonth = null;
                // DueDateDayOfMonth ignores writes under DaysAfterInvoice, so the ordinal is
                // zeroed directly here instead.
                if (DueDateScheduleType.Id == JalneTia.DueDateScheduleTypeId.DaysAfterInvoiceDate)
                    DueDateOrdinal = 0;
            }
        }

        private void OnIsArchivedChanged()
        {
            // CanUpdate is a computed override with no setter, so this raise is its only change
            // notification.
            RaisePropertyChanged(nameof(CanUpdate));
        }

        private void OnCISEnabledChanged()
        {
            // Under Xero, DRC follows CIS. It turns on only when CIS is on and reverse charge is
            // supported, and turns off whenever CIS is turned off. Other packages leave DRCEnabled
            // as the user set it.
            if(AppContext.Current.SystemOptions?.AccountingSoftwareId == AccountingSoftware.Xero)
                DRCEnabled = (CISEnabled ?? false) && AccountingSoftwareManager.SupportDomesticReverseCharge();

            // Both computed properties depend on CISEnabled and raise nothing by themselves.
            RaisePropertyChanged(nameof(ShowDomesticReverseChargedEntry));
            RaisePropertyChanged(nameof(CanEditDomesticReverseChargedEntry));
        }

        private void OnDRCEnabledChanged()
        {
            // DRCEnabledOption is derived on each read. This raise keeps the picker in step
            // whether DRCEnabled was changed from the picker or by OnCISEnabledChanged.
            RaisePropertyChanged(nameof(DRCEnabledOption));
        }

        private void OnSortCustomerNotes(IEnumerable<CustomerNoteEntity> customerNotes, ref IEnumerable<CustomerNoteEntity> sortedCustomerNotes)
        {
            // Lazy OrderBy: the sort runs each time the result is enumerated.
            sortedCustomerNotes = customerNotes.OrderBy(cn => cn.CreatedOn);
        }

        private void OnSortCustomerLocations(IEnumerable<CustomerLocationEntity> customerLocations, ref IEnumerable<CustomerLocationEntity> sortedCustomerLocations)
        {
            // OrderBy on a string key uses the default comparer, which follows the current culture
            // and sorts null names before any text.
            sortedCustomerLocations = customerLocations.OrderBy(cl => cl.LocationName);
        }
        #endregion --------
    }
}
