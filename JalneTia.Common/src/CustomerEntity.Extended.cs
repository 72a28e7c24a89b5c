/*
 * Adds object-valued wrappers over the customer's stored scalar columns. Geo-address objects are
 * rebuilt from the street, city, region, postal code, country, coordinate and place-id fields.
 * Lookup objects for due-date schedule, tax calculation method and email modes write their Id or
 * type back to a scalar field. Yes/no option wrappers sit over nullable booleans. Most setters
 * compare with ==, store the object, copy its values into the scalar properties and raise
 * PropertyChanged under the wrapper's name. OnLoaded resolves the schedule type and tax method
 * from stored ids, and derived flags combine the customer's CIS setting with system options and
 * accounting software capabilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public partial class CustomerEntity
    {
        /// <summary>
        /// Cached address objects; the getters drop them whenever the scalar address fields no
        /// longer match, so the cache never outlives an edit made directly to those fields.
        /// </summary>
        private GeoAddress _physicalGeoAddress;
        private GeoAddress _postalGeoAddress;

        private DueDateScheduleType _dueDateScheduleType;

        private TaxCalculationMethod _taxCalculationMethod;

        /// <summary>
        /// Archived customers are read-only; CanEditDomesticReverseChargedEntry builds on this.
        /// </summary>
        public override bool CanUpdate => !IsArchived;

        /// <summary>
        /// Filtered on each access, so UpdateCustomerLocations must be called to notify bindings
        /// after the collection changes.
        /// </summary>
        public IEnumerable<CustomerLocationEntity> ActiveCustomerLocations => CustomerLocations.Where(cl => !cl.IsArchived);

        public string FormattedPostalAddress => AddressHelper.GetFormattedPostalAddress(PostalAddressStreet, PostalAddressCity, PostalAddressRegion, PostalAddressPostalCode, PostalAddressCountry);
        public string FormattedPhysicalAddress => AddressHelper.GetFormattedStreetAddress(PhysicalAddressStreet, PhysicalAddressCity, PhysicalAddressRegion, PhysicalAddressPostalCode, PhysicalAddressCountry);

        public GeoAddress PhysicalGeoAddress
        {
            get
            {
                // If a scalar field such as PhysicalAddressCity was assigned directly, the cached
                // object no longer equals the current values and is discarded. The getter then
                // rebuilds it from the fields instead of returning stale data.
                if (_physicalGeoAddress != null && !_physicalGeoAddress.Equals(FormattedPhysicalAddress, PhysicalAddressStreet, PhysicalAddressCity, PhysicalAddressRegion, PhysicalAddressPostalCode, PhysicalAddressCountry, PhysicalAddressLatitude, PhysicalAddressLongitude, PhysicalAddressPlaceId))
                {
                    _physicalGeoAddress = null;
                }

                // Rebuilds from the scalar fields and caches the result until the next mismatch.
                return _physicalGeoAddress ?? (_physicalGeoAddress = GeoAddress.CreateNewOrDefault(PhysicalAddressStreet, PhysicalAddressCity, PhysicalAddressRegion, PhysicalAddressPostalCode, PhysicalAddressCountry, PhysicalAddressLatitude, PhysicalAddressLongitude, PhysicalAddressPlaceId));
            }
            set
            {
                // Assigning the same instance returns early and raises no notification.
                if (_physicalGeoAddress == value) return;

                _physicalGeoAddress = value;

                // Assigning null clears all eight scalar fields; a value with no Location clears
                // only latitude and longitude.
                PhysicalAddressStreet = value?.Street;
                PhysicalAddressCity = value?.City;
                PhysicalAddressRegion = value?.Region;
                PhysicalAddressPostalCode = value?.PostalCode;
                PhysicalAddressCountry = value?.Country;
                PhysicalAddressLatitude = value?.Location?.Latitude;
                PhysicalAddressLongitude = value?.Location?.Longitude;
                PhysicalAddressPlaceId = value?.PlaceId;

                // Only the wrapper's own name is raised here; notifications for the scalar fields
                // depend on their own setters.
                RaisePropertyChanged(nameof(PhysicalGeoAddress));
            }
        }

        public GeoAddress PostalGeoAddress
        {
            get
            {
                // Same cache check as PhysicalGeoAddress, applied to the postal fields and the
                // formatted postal address.
                if (_postalGeoAddress != null && !_postalGeoAddress.Equals(FormattedPostalAddress, PostalAddressStreet, PostalAddressCity, PostalAddressRegion, PostalAddressPostalCode, PostalAddressCountry, PostalAddressLatitude, PostalAddressLongitude, PostalAddressPlaceId))
                {
                    _postalGeoAddress = null;
                }

                return _postalGeoAddress ?? (_postalGeoAddress = GeoAddress.CreateNewOrDefault(PostalAddressStreet, PostalAddressCity, PostalAddressRegion, PostalAddressPostalCode, PostalAddressCountry, PostalAddressLatitude, PostalAddressLongitude, PostalAddressPlaceId));
            }
            set
            {
                if (_postalGeoAddress == value) return;

                _postalGeoAddress = value;

                PostalAddressStreet = value?.Street;
                PostalAddressCity = value?.City;
                PostalAddressRegion = value?.Region;
                PostalAddressPostalCode = value?.PostalCode;
                PostalAddressCountry = value?.Country;
                PostalAddressLatitude = value?.Location?.Latitude;
                PostalAddressLongitude = value?.Location?.Longitude;
                PostalAddressPlaceId = value?.PlaceId;

                RaisePropertyChanged(nameof(PostalGeoAddress));
            }
        }

        public DueDateScheduleType DueDateScheduleType
        {
            get => _dueDateScheduleType;
            set
            {
                if (_dueDateScheduleType == value) return;

                _dueDateScheduleType = value;

                // The id is nullable, so clearing the object clears the stored id too.
                if (value == null)
                    DueDateScheduleTypeId = null;
                else
                    DueDateScheduleTypeId = value.Id;

                RaisePropertyChanged(nameof(DueDateScheduleType));
            }
        }

        public RecurringDayOfMonth DueDateDayOfMonth
        {
            // DueDateOrdinal counts as a day of month only for the two month-based schedule types.
            // For example, with DateOfFollowingMonth and ordinal 15 the getter returns the
            // RecurringDayOfMonth whose Id is 15, or null if none has it; any other type gives
            // null.
            get => DueDateScheduleTypeId.HasValue && (DueDateScheduleTypeId == JalneTia.DueDateScheduleTypeId.DateOfCurrentMonth || DueDateScheduleTypeId == JalneTia.DueDateScheduleTypeId.DateOfFollowingMonth)
                ? RecurringDayOfMonth.All.FirstOrDefault(r => r.Id == DueDateOrdinal)
                : null;
            set
            {
                // Writes are ignored when no schedule type is set, when the type is
                // DaysAfterInvoiceDate, or when the ordinal would not change; a null value is
                // stored as ordinal 0.
                if(!DueDateScheduleTypeId.HasValue
                    || DueDateScheduleTypeId == JalneTia.DueDateScheduleTypeId.DaysAfterInvoiceDate
                    || DueDateOrdinal == (value?.Id ?? 0))
                        return;

                DueDateOrdinal = value?.Id ?? 0;
                RaisePropertyChanged(nameof(DueDateDayOfMonth));
            }
        }

        public TaxCalculationMethod TaxCalculationMethod
        {
            get => _taxCalculationMethod;
            set
            {
                if (_taxCalculationMethod == value) return;

                _taxCalculationMethod = value;
                // A null method is stored as id 0 because TaxCalculationMethodId is not nullable;
                // on reload, id 0 resolves to whichever method has Id 0, or null.
                if(value == null)
                    TaxCalculationMethodId = 0;
                else
                    TaxCalculationMethodId = value.Id;

                RaisePropertyChanged(nameof(TaxCalculationMethod));
            }
        }

        private int _invoiceEmailMode = 3;

        private int _estimateEmailMode = 3;


        private CustomerEmailMode _customerInvoiceEmailMode;
        public CustomerEmailMode CustomerInvoiceEmailMode
        {
            get => _customerInvoiceEmailMode;
            set
            {
                if (_customerInvoiceEmailMode == value)
                    return;

                _customerInvoiceEmailMode = value;
                // Assigning null keeps the previous InvoiceEmailMode, unlike DueDateScheduleType,
                // which clears its id.
                if (_customerInvoiceEmailMode != null)
                    InvoiceEmailMode = _customerInvoiceEmailMode.Id;

                RaisePropertyChanged(nameof(CustomerInvoiceEmailMode));
            }
        }

        private CustomerEmailMode _customerEstimateEmailMode;
        public CustomerEmailMode CustomerEstimateEmailMode
        {
            get => _customerEstimateEmailMode;
            set
            {
                if (_customerEstimateEmailMode == value)
                    return;

                _customerEstimateEmailMode = value;

                if (_customerEstimateEmailMode != null)
                    EstimateEmailMode = _customerEstimateEmailMode.Id;

                RaisePropertyChanged(nameof(CustomerEstimateEmailMode));
            }
        }

        /// <summary>
        /// Job service report and form email modes start as LinkOnly until a CustomerEmailMode is
        /// assigned.
        /// </summary>
        private EmailModeType _jobServiceReportEmailMode = EmailModeType.LinkOnly;
        private EmailModeType _formEmailMode  = EmailModeType.LinkOnly;

        private CustomerEmailMode _customerJobServiceReportEmailMode;
        public CustomerEmailMode CustomerJobServiceReportEmailMode
        {
            get => _customerJobServiceReportEmailMode;
            set
            {
                if (_customerJobServiceReportEmailMode == value)
                    return;

                _customerJobServiceReportEmailMode = value;
                // Copies EmailModeType rather than Id, unlike the invoice and estimate wrappers,
                // which store the numeric Id.
                if (_customerJobServiceReportEmailMode != null)
                    JobServiceReportEmailMode = _customerJobServiceReportEmailMode.EmailModeType;

                RaisePropertyChanged(nameof(CustomerJobServiceReportEmailMode));
            }
        }

        private CustomerEmailMode _customerFormEmailMode;
        public CustomerEmailMode CustomerFormEmailMode
        {
            get => _customerFormEmailMode;
            set
            {
                if (_customerFormEmailMode == value)
                    return;

                _customerFormEmailMode = value;
                if (_customerFormEmailMode != null)
                    FormEmailMode = _customerFormEmailMode.EmailModeType;

                RaisePropertyChanged(nameof(CustomerFormEmailMode));
            }
        }

        public YesNoOptions CISEnabledOption
        {
            // Maps the nullable CISEnabled flag to a Basic yes/no option and back; the setter
            // raises no notification of its own.
            get => YesNoOptions.ConvertToOption(CISEnabled, YesNoOptions.YesNoOptionsEnum.Basic);
            set
            {
                CISEnabled = YesNoOptions.ConvertToBoolean(value, YesNoOptions.YesNoOptionsEnum.Basic);
            }
        }

        public YesNoOptions DRCEnabledOption
        {
            get => YesNoOptions.ConvertToOption(DRCEnabled, YesNoOptions.YesNoOptionsEnum.Basic);
            set
            {
                DRCEnabled = YesNoOptions.ConvertToBoolean(value, YesNoOptions.YesNoOptionsEnum.Basic);
            }
        }

        /// <summary>
        /// Both the customer's CIS flag and the system-wide CISSubContractor option must be true;
        /// null counts as false.
        /// </summary>
        public bool ShowCISBadge => (CISEnabled ?? false) && (AppContext.Current.SystemOptions.CISSubContractor ?? false);

        protected override void OnLoaded(DomainContext context)
        {
            // Runs after load so the wrapper objects match the stored ids. An id with no match
            // yields null, which equals the initial null field, so the setter returns early and
            // leaves the stored id untouched.
            DueDateScheduleType = CreateDueDateScheduleType(DueDateScheduleTypeId);
            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);
        }

        /// <summary>
        /// Raises notifications for both the raw and filtered collections, because
        /// ActiveCustomerLocations is computed.
        /// </summary>
        public void UpdateCustomerLocations()
        {
            RaisePropertyChanged(nameof(CustomerLocations));
            RaisePropertyChanged(nameof(ActiveCustomerLocations));
        }

        #region Private Methods

        private DueDateScheduleType CreateDueDateScheduleType(int? dueDateScheduleTypeId)
        {
            // A missing id gives null without searching the list.
            if (dueDateScheduleTypeId == null) return null;

            return JalneTia.DueDateScheduleType.All.FirstOrDefault(ddst => ddst.Id == dueDateScheduleTypeId.Value);
        }

        private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
        {
            return JalneTia.TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
        }

        /// <summary>
        /// Returns the first email mode whose Id matches, or null when none does.
        /// </summary>
        private CustomerEmailMode CreateCustomerEmailMode(int emailMode)
        {
            return CustomerEmailMode.GetAllEmailModes().FirstOrDefault(mode => mode.Id == emailMode);
        }

        #endregion

        #region Public Methods

        public string CallingPhoneNumber
        {
            get
            {
                // Mobile is preferred over the landline; null or empty numbers are skipped, and
                // null is returned if both are empty.
                if (!string.IsNullOrEmpty(MobileNumber))
                    return MobileNumber;

                if (!string.IsNullOrEmpty(PhoneNumber))
                    return PhoneNumber;

                return null;
            }
        }

        /// <summary>
        /// True only while the entity is in the Added state, before it has been saved.
        /// </summary>
        public bool IsNewCustomer => EntityState == EntityState.Added;

        /// <summary>
        /// Needs CIS enabled, plus either the specific accounting software constant or reported
        /// support from AccountingSoftwareManager; missing SystemOptions counts as id 0.
        /// </summary>
        public bool ShowDomesticReverseChargedEntry =>
            (CISEnabled ?? false) &&
            ((AppContext.Current.SystemOptions?.AccountingSoftwareId ?? 0) == AccountingSoftware.Xero ||
                AccountingSoftwareManager.SupportDomesticReverseCharge());

        /// <summary>
        /// All three conditions must hold, so archived customers can never edit this entry even
        /// when it is shown.
        /// </summary>
        public bool CanEditDomesticReverseChargedEntry =>
            CanUpdate && 
            ShowDomesticReverseChargedEntry && 
            AccountingSoftwareManager.CanEditContactDomesticReverseCharge();

        #endregion
    }
}
