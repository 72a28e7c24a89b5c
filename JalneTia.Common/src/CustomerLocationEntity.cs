/*
 * Represents one customer location as a change-notifying entity whose serialized properties hold a
 * name, contact details, custom fields and flat address parts. Setters return early on a
 * same-value write; otherwise they call RaisePropertyChanging, store the field and call
 * RaisePropertyChanged, and some then notify derived properties such as FormattedAddress and
 * CanUpdate. GeoAddress converts between the flat address fields and a cached GeoAddress object.
 * The owning customer is stored only as CustomerId and resolved through the DomainContext.
 * Changing that link, attaching and detaching also notify the customer's location collections.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JalneTia;

/// <summary>
/// Field limits and display names come from the nested metadata class. The custom validator adds
/// the duplicate-name check for newly added locations.
/// </summary>
[Metadata(typeof(CustomerLocationEntity.CustomerLocationEntityMetadata))]
[CustomValidator(typeof(CustomerLocationEntityValidator), nameof(CustomerLocationEntityValidator.Validate))]
public class CustomerLocationEntity : Entity
{
    #region Properties

    /// <summary>
    /// False when no customer resolves, that is when detached or when CustomerId is empty.
    /// Otherwise it is the customer's CanUpdate combined with not IsArchived. OnIsArchivedChanged
    /// raises its notification.
    /// </summary>
    public bool CanUpdate => Customer != null ? Customer.CanUpdate && !IsArchived : false;

    public GeoAddress GeoAddress
    {
        get
        {
            // Drops the cached object when it no longer equals the current flat fields, so edits
            // made directly to AddressStreet or the other parts are picked up on the next read.
            if (_geoAddress != null && !_geoAddress.Equals(FormattedAddress, AddressStreet, AddressCity,
                AddressRegion, AddressPostalCode, AddressCountry, AddressLatitude, AddressLongitude,
                AddressPlaceId)) _geoAddress = null;

            // When nothing is cached, builds an address from the flat fields through
            // CreateNewOrDefault and caches the result.
            return _geoAddress ?? (_geoAddress = GeoAddress.CreateNewOrDefault(AddressStreet, AddressCity,
                AddressRegion, AddressPostalCode, AddressCountry, AddressLatitude, AddressLongitude, AddressPlaceId));
        }
        set
        {
            // Assigning the instance already cached returns without notifying.
            if (_geoAddress == value) return;

            _geoAddress = value;

            // A null value only clears the cache and leaves the flat address fields as they are,
            // so the next get rebuilds an address from them.
            if (value != null)
            {
                // Each assignment goes through the property setter, so each changed part raises
                // its own notifications. For street, city, postal code and country, that includes
                // a FormattedAddress notification.
                AddressStreet = value.Street;
                AddressCity = value.City;
                AddressRegion = value.Region;
                AddressPostalCode = value.PostalCode;
                AddressCountry = value.Country;
                // A value with no Location sets both coordinates to null rather than keeping the
                // old ones.
                AddressLatitude = value.Location?.Latitude;
                AddressLongitude = value.Location?.Longitude;
                AddressPlaceId = value.PlaceId;
            }

            RaisePropertyChanged(nameof(GeoAddress));
        }
    }

    /// <summary>
    /// Computed on each read from street, city, region, postal code and country. It has no backing
    /// field, so listeners learn of changes only through the OnAddress…Changed methods.
    /// </summary>
    public string FormattedAddress => AddressHelper
        .GetFormattedStreetAddress(AddressStreet, AddressCity, AddressRegion, AddressPostalCode, AddressCountry);

    /// <summary>
    /// The entity key is the location's Id, which Jobs, Invoices and the other child queries
    /// compare against.
    /// </summary>
    public override object Key => Id;

    [JsonProperty]
    [DataMember]
    public Guid CustomerId
    {
        get => _customerId;
        set
        {
            if (_customerId == value) return;

            // Both customers are looked up before the write, so the old owner and the new one can
            // each notify their CustomerLocations collection. Without a DomainContext both are
            // null and only this entity notifies.
            var oldCustomer = DomainContext != null ? DomainContext.FindEntityByKey(typeof(CustomerEntity), _customerId) : null;
            var newCustomer = DomainContext != null ? DomainContext.FindEntityByKey(typeof(CustomerEntity), value) : null;

            // All changing notifications go out before the field is written and all changed
            // notifications after it, so listeners see the old state and then the new one.
            RaisePropertyChanging(nameof(CustomerId));
            RaisePropertyChanging(nameof(Customer));
            oldCustomer?.RaisePropertyChanging(nameof(CustomerEntity.CustomerLocations));
            newCustomer?.RaisePropertyChanging(nameof(CustomerEntity.CustomerLocations));

            _customerId = value;

            RaisePropertyChanged(nameof(CustomerId));
            RaisePropertyChanged(nameof(Customer));
            oldCustomer?.RaisePropertyChanged(nameof(CustomerEntity.CustomerLocations));
            newCustomer?.RaisePropertyChanged(nameof(CustomerEntity.CustomerLocations));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public Guid Id
    {
        get => _id;
        set
        {
            if (_id == value) return;
            // The key is fixed once the entity has a DomainContext, and changing it then throws. A
            // detached entity can still take a new Id.
            if (DomainContext != null) throw new Exception(KeyPropertyChangeError);

            RaisePropertyChanging(nameof(Id));
            _id = value;
            RaisePropertyChanged(nameof(Id));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string LocationName
    {
        get => _locationName;
        set
        {
            if (_locationName == value) return;

            RaisePropertyChanging(nameof(LocationName));
            _locationName = value;
            RaisePropertyChanged(nameof(LocationName));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string AddressStreet
    {
        get => _addressStreet;
        set
        {
            if (_addressStreet == value) return;

            RaisePropertyChanging(nameof(AddressStreet));
            _addressStreet = value;
            RaisePropertyChanged(nameof(AddressStreet));
            // Street, city, postal code and country each follow their own notification with one
            // for FormattedAddress.
            OnAddressStreetChanged();
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string AddressCity
    {
        get => _addressCity;
        set
        {
            if (_addressCity == value) return;

            RaisePropertyChanging(nameof(AddressCity));
            _addressCity = value;
            RaisePropertyChanged(nameof(AddressCity));
            OnAddressCityChanged();
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string AddressRegion
    {
        get => _addressRegion;
        set
        {
            if (_addressRegion == value) return;

            RaisePropertyChanging(nameof(AddressRegion));
            _addressRegion = value;
            RaisePropertyChanged(nameof(AddressRegion));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string AddressPostalCode
    {
        get => _addressPostalCode;
        set
        {
            if (_addressPostalCode == value) return;

            RaisePropertyChanging(nameof(AddressPostalCode));
            _addressPostalCode = value;
            RaisePropertyChanged(nameof(AddressPostalCode));
            OnAddressPostalCodeChanged();
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string AddressCountry
    {
        get => _addressCountry;
        set
        {
            if (_addressCountry == value) return;

            RaisePropertyChanging(nameof(AddressCountry));
            _addressCountry = value;
            RaisePropertyChanged(nameof(AddressCountry));
            OnAddressCountryChanged();
        }
    }

    [JsonProperty()]
    [DataMember()]
    public double? AddressLatitude
    {
        get => _addressLatitude;
        set
        {
            // Nullable comparison: null against null returns early, and null against a number
            // counts as a change.
            if (_addressLatitude == value) return;

            RaisePropertyChanging(nameof(AddressLatitude));
            _addressLatitude = value;
            RaisePropertyChanged(nameof(AddressLatitude));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public double? AddressLongitude
    {
        get => _addressLongitude;
        set
        {
            if (_addressLongitude == value) return;

            RaisePropertyChanging(nameof(AddressLongitude));
            _addressLongitude = value;
            RaisePropertyChanged(nameof(AddressLongitude));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string AddressPlaceId
    {
        get => _addressPlaceId;
        set
        {
            if (_addressPlaceId == value) return;

            RaisePropertyChanging(nameof(AddressPlaceId));
            _addressPlaceId = value;
            RaisePropertyChanged(nameof(AddressPlaceId));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string Contact
    {
        get => _contact;
        set
        {
            if (_contact == value) return;

            RaisePropertyChanging(nameof(Contact));
            _contact = value;
            RaisePropertyChanged(nameof(Contact));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string PhoneNumber
    {
        get => _phoneNumber;
        set
        {
            if (_phoneNumber == value) return;

            RaisePropertyChanging(nameof(PhoneNumber));
            _phoneNumber = value;
            RaisePropertyChanged(nameof(PhoneNumber));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string FaxNumber
    {
        get => _faxNumber;
        set
        {
            if (_faxNumber == value) return;

            RaisePropertyChanging(nameof(FaxNumber));
            _faxNumber = value;
            RaisePropertyChanged(nameof(FaxNumber));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string MobileNumber
    {
        get => _mobileNumber;
        set
        {
            if (_mobileNumber == value) return;

            RaisePropertyChanging(nameof(MobileNumber));
            _mobileNumber = value;
            RaisePropertyChanged(nameof(MobileNumber));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string Email
    {
        get => _email;
        set
        {
            if (_email == value) return;

            RaisePropertyChanging(nameof(Email));
            _email = value;
            RaisePropertyChanged(nameof(Email));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string Custom1
    {
        get => _custom1;
        set
        {
            if (_custom1 == value) return;

            RaisePropertyChanging(nameof(Custom1));
            _custom1 = value;
            RaisePropertyChanged(nameof(Custom1));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string Custom2
    {
        get => _custom2;
        set
        {
            if (_custom2 == value) return;

            RaisePropertyChanging(nameof(Custom2));
            _custom2 = value;
            RaisePropertyChanged(nameof(Custom2));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string Custom3
    {
        get => _custom3;
        set
        {
            if (_custom3 == value) return;

            RaisePropertyChanging(nameof(Custom3));
            _custom3 = value;
            RaisePropertyChanged(nameof(Custom3));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string Custom4
    {
        get => _custom4;
        set
        {
            if (_custom4 == value) return;

            RaisePropertyChanging(nameof(Custom4));
            _custom4 = value;
            RaisePropertyChanged(nameof(Custom4));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public DateTime CreatedOn
    {
        get => _createdOn;
        set
        {
            if (_createdOn == value) return;

            RaisePropertyChanging(nameof(CreatedOn));
            _createdOn = value;
            RaisePropertyChanged(nameof(CreatedOn));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string CreatedBy
    {
        get => _createdBy;
        set
        {
            if (_createdBy == value) return;

            RaisePropertyChanging(nameof(CreatedBy));
            _createdBy = value;
            RaisePropertyChanged(nameof(CreatedBy));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public bool IsArchived
    {
        get => _isArchived;
        set
        {
            if (_isArchived == value) return;

            RaisePropertyChanging(nameof(IsArchived));
            _isArchived = value;
            RaisePropertyChanged(nameof(IsArchived));
            // Archiving changes CanUpdate, so its listeners are told too.
            OnIsArchivedChanged();
        }
    }

    public CustomerEntity Customer
    {
        get
        {
            // Resolved on every read from the DomainContext by CustomerId rather than stored. An
            // empty Guid or a missing context gives null.
            return DomainContext != null && CustomerId != default(Guid) ? DomainContext.FindEntityByEntityKey<CustomerEntity>(new EntityKey(typeof(CustomerEntity), CustomerId)) : null;
        }
        set
        {
            if (Customer == value) return;

            // A null value unlinks the customer by storing the empty Guid, which the getter then
            // reports as no customer.
            if (value != null)
            {
                // The customer must belong to the same DomainContext as this location. A detached
                // entity on either side, or two different contexts, throws.
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) throw new Exception(NavigationPropertyDomainContextError);

                // Setting CustomerId raises the id, Customer and both customers' collection
                // notifications. The Customer notification at the end of this setter comes after
                // those.
                CustomerId = (Guid)value.Key;
            }
            else
            CustomerId = default(Guid);

            RaisePropertyChanged(nameof(Customer));
        }
    }

    /// <summary>
    /// Each read queries the context's JobEntity set for entries whose CustomerLocationId equals
    /// this Id and returns a new list. The result is a snapshot that later changes do not update.
    /// The four properties below work the same way for their own entity types.
    /// </summary>
    public IEnumerable<JobEntity> Jobs => DomainContext.GetEntitySet<JobEntity>().Where(entity => entity.CustomerLocationId == (Guid?)Key).ToList();

    public IEnumerable<RecurringJobEntity> RecurringJobs => DomainContext.GetEntitySet<RecurringJobEntity>().Where(entity => entity.CustomerLocationId == (Guid?)Key).ToList();

    public IEnumerable<EstimateEntity> Estimates => DomainContext.GetEntitySet<EstimateEntity>().Where(entity => entity.CustomerLocationId == (Guid?)Key).ToList();

    public IEnumerable<InvoiceEntity> Invoices => DomainContext.GetEntitySet<InvoiceEntity>().Where(entity => entity.CustomerLocationId == (Guid?)Key).ToList();

    public IEnumerable<RecurringInvoiceEntity> RecurringInvoices => DomainContext.GetEntitySet<RecurringInvoiceEntity>().Where(entity => entity.CustomerLocationId == (Guid?)Key).ToList();

    #endregion

    #region Methods

    /// <summary>
    /// Passes CustomerId and the CustomerLocations property name so that the owning customer's
    /// collection is notified.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        RaiseParentCollectionChanged(context, _customerId, typeof(CustomerEntity), nameof(CustomerEntity.CustomerLocations));
    }

    /// <summary>
    /// Wraps the base attach in changing and changed notifications on the customer's
    /// ActiveCustomerLocations and CustomerLocations, so views of those lists see the location
    /// appear.
    /// </summary>
    protected override void OnAttached(DomainContext context)
    {
        NotifyCustomerLocationChanging(context);
        base.OnAttached(context);
        NotifyCustomerLocationChanged(context);
    }

    /// <summary>
    /// Uses the same wrapping as attach, so the customer's location lists drop the detached
    /// location.
    /// </summary>
    protected override void OnDetached(DomainContext context)
    {
        NotifyCustomerLocationChanging(context);
        base.OnDetached(context);
        NotifyCustomerLocationChanged(context);
    }

    /// <summary>
    /// Finds the customer through the context argument, not the DomainContext property. A null
    /// context or an unknown CustomerId leaves nothing to notify.
    /// </summary>
    private void NotifyCustomerLocationChanging(DomainContext context)
    {
        var customer = context != null ? context.FindEntityByKey(typeof(CustomerEntity), _customerId) : null;
        customer?.RaisePropertyChanging(nameof(CustomerEntity.ActiveCustomerLocations));
        customer?.RaisePropertyChanging(nameof(CustomerEntity.CustomerLocations));
    }

    /// <summary>
    /// Mirrors the changing helper, raising the changed side for the same two collections in the
    /// same order.
    /// </summary>
    private void NotifyCustomerLocationChanged(DomainContext context)
    {
        var customer = context != null ? context.FindEntityByKey(typeof(CustomerEntity), _customerId) : null;
        customer?.RaisePropertyChanged(nameof(CustomerEntity.ActiveCustomerLocations));
        customer?.RaisePropertyChanged(nameof(CustomerEntity.CustomerLocations));
    }

    /// <summary>
    /// Keeps FormattedAddress listeners current when the street changes. The city, postal code and
    /// country handlers below do the same.
    /// </summary>
    private void OnAddressStreetChanged()
    {
        RaisePropertyChanged(nameof(FormattedAddress));
    }

    private void OnAddressCityChanged()
    {
        RaisePropertyChanged(nameof(FormattedAddress));
    }

    private void OnAddressPostalCodeChanged()
    {
        RaisePropertyChanged(nameof(FormattedAddress));
    }

    private void OnAddressCountryChanged()
    {
        RaisePropertyChanged(nameof(FormattedAddress));
    }

    private void OnIsArchivedChanged()
    {
        RaisePropertyChanged(nameof(CanUpdate));
    }

    #endregion

    #region Private members

    /// <summary>
    /// Cache for the GeoAddress property, rebuilt from the flat fields whenever they stop matching
    /// it.
    /// </summary>
    private GeoAddress _geoAddress;
    /// <summary>
    /// An empty Guid means no owning customer.
    /// </summary>
    private Guid _customerId;
    private Guid _id;
    private string _locationName;
    private string _addressStreet;
    private string _addressCity;
    private string _addressRegion;
    private string _addressPostalCode;
    private string _addressCountry;
    private double? _addressLatitude;
    private double? _addressLongitude;
    private string _addressPlaceId;
    private string _contact;
    private string _phoneNumber;
    private string _faxNumber;
    private string _mobileNumber;
    private string _email;
    private string _custom1;
    private string _custom2;
    private string _custom3;
    private string _custom4;
    private DateTime _createdOn;
    private string _createdBy;
    private bool _isArchived;

    #endregion
    #region Types

    /// <summary>
    /// Describes validation and display for the entity's properties. LocationName is required and
    /// has Length(100); the other text fields carry Length limits of 100, 50 or 30, and all take
    /// display names from AppStrings.
    /// </summary>
    public class CustomerLocationEntityMetadata
    {
        [Length(100)]
        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.LocationName))]
        public string LocationName { get; set; }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.StreetAddress))]
        public string AddressStreet { get; set; }

        [Length(50)]
        [Description(typeof(AppStrings), nameof(AppStrings.City))]
        public string AddressCity { get; set; }

        [Length(50)]
        [Description(typeof(AppStrings), nameof(AppStrings.Region))]
        public string AddressRegion { get; set; }

        [Length(50)]
        [Description(typeof(AppStrings), nameof(AppStrings.PostalCode))]
        public string AddressPostalCode { get; set; }

        [Length(50)]
        [Description(typeof(AppStrings), nameof(AppStrings.Country))]
        public string AddressCountry { get; set; }
        
        [Length(50)]
        [Description(typeof(AppStrings), nameof(AppStrings.Contact))]
        public string Contact { get; set; }

        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.PhoneNumber))]
        public string PhoneNumber { get; set; }

        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.FaxNumber))]
        public string FaxNumber { get; set; }

        [Length(30)]
        [Description(typeof(AppStrings), nameof(AppStrings.Mobile))]
        public string MobileNumber { get; set; }

        /// <summary>
        /// Email is checked by MultipleEmails with its two arguments rather than by a Length limit.
        /// </summary>
        [MultipleEmails(10, 70)]
        [Description(typeof(AppStrings), nameof(AppStrings.Email))]
        public string Email { get; set; }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom1))]
        public string Custom1 { get; set; }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom2))]
        public string Custom2 { get; set; }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom3))]
        public string Custom3 { get; set; }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom4))]
        public string Custom4 { get; set; }
    }

    #endregion
}
