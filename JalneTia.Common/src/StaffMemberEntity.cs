/*
 * Models a staff member as a change-tracked entity. Every stored property raises a changing and a
 * changed notification only when its value actually differs, and most are marked for data-contract
 * and JSON serialization. Integer and Guid foreign keys are paired with navigation properties
 * (Role, WorkType) that resolve through the attached DomainContext. Related collections are found
 * by scanning that context's entity sets for a matching staff member id. Location, connection and
 * company values are derived on read from AppContext.Current rather than stored here, and the
 * location-related properties are refreshed by notifications raised from the LocationInfo setter.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JalneTia;

/// <summary>
/// Validation and display attributes come from the nested metadata class, and a further custom
/// check is delegated to the Validate member of StaffMemberEntityValidator.
/// </summary>
[Metadata(typeof(StaffMemberEntityMetadata))]
[CustomValidator(typeof(StaffMemberEntityValidator), "Validate")]
public class StaffMemberEntity : Entity, ISelectionItem
{
    /// <summary>
    /// Holds attributes only: its properties mirror entity property names so the metadata attribute
    /// can attach required, format and description rules to them without cluttering the entity's
    /// own members.
    /// </summary>
    public class StaffMemberEntityMetadata
    {
        /// <summary>
        /// The first argument names the entity's ValidationForPendingFixer property, which is
        /// non-null only when Type is PendingConnection; the same pairing appears on UserName
        /// below.
        /// </summary>
        [EitherValueRequired("ValidationForPendingFixer", null)]
        [Description(typeof(AppStrings), "FullName")]
        public string FullName { get; set; }

        /// <summary>
        /// Email is the only member here marked ValueRequired unconditionally, and it also carries
        /// an EmailAddress format rule.
        /// </summary>
        [ValueRequired]
        [EmailAddress]
        [Description(typeof(AppStrings), "Email")]
        public string Email { get; set; }

        [EitherValueRequired("ValidationForPendingFixer", null)]
        [Description(typeof(AppStrings), "Username")]
        public string UserName { get; set; }

        [Description(typeof(AppStrings), "HourlyRate")]
        public decimal UnitCost { get; set; }
    }

    /// <summary>
    /// Backing fields are written only through their property setters, so every change passes
    /// through the notification pair, except _locationInfo, whose setter raises no changing event.
    /// </summary>
    private Guid _id;
    private string _fullName;
    private string _phone;
    private string _mobile;
    private string _email;
    /// <summary>
    /// Nullable, so null and 0 are distinct values and a switch between them counts as a change in
    /// the setter.
    /// </summary>
    private decimal? _unitCost;
    private string _userName;
    private Guid? _loginId;
    private Guid? _partnerId;
    /// <summary>
    /// Plain int; the Role getter treats the default 0 as "no role" rather than looking up a role
    /// with key 0.
    /// </summary>
    private int _roleId;
    private Guid? _workTypeId;
    private int? _deviceType;
    private string _deviceToken;
    private int? _highlightColourAsInt;
    private DateTime _createdOn;
    private string _createdBy;
    private bool _sendNotificationsToMobile;
    private bool _sendNotificationsToEmail;
    private bool _isArchived;
    private bool _hasAvatar;
    private StaffMemberType _type;
    private Guid? _originalConnectionId;
    private Guid? _companyId;
    /// <summary>
    /// Not exposed through a DataMember or JsonProperty property, unlike most of the other fields.
    /// </summary>
    private LoginLocationInfo _locationInfo;
    private bool _mobileJobNotificationsEnabled;
    private bool _emailJobNotificationsEnabled;
    private bool _mobileEnquiryNotificationsEnabled;
    private bool _emailEnquiryNotificationsEnabled;

    /// <summary>
    /// Boxes Id; the collection getters below cast Key back to Guid when matching child entities.
    /// </summary>
    public override object Key => Id;

    [DataMember]
    [JsonProperty]
    public Guid Id
    {
        get
        {
            return _id;
        }
        set
        {
            // Assigning the current value returns before the context check, so re-setting the same
            // id on an attached entity neither throws nor notifies.
            if (_id == value)
            {
                return;
            }

            // Once the entity belongs to a DomainContext its key is fixed, and any attempt to
            // change it throws with KeyPropertyChangeError.
            if (DomainContext != null)
            {
                throw new Exception(KeyPropertyChangeError);
            }

            // Changing fires before the write and Changed after it, so listeners can read the old
            // value in the first event and the new one in the second.
            RaisePropertyChanging("Id");
            _id = value;
            RaisePropertyChanged("Id");
        }
    }

    [DataMember]
    [JsonProperty]
    public string FullName
    {
        get
        {
            return this._fullName;
        }
        set
        {
            // String comparison is by value, so assigning an equal string, or null over null,
            // raises nothing; the same pattern is used by the simple setters that follow.
            if (this._fullName != value)
            {
                this.RaisePropertyChanging("FullName");
                this._fullName = value;
                this.RaisePropertyChanged("FullName");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public string Phone
    {
        get
        {
            return this._phone;
        }
        set
        {
            if (this._phone != value)
            {
                this.RaisePropertyChanging("Phone");
                this._phone = value;
                this.RaisePropertyChanged("Phone");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public string Mobile
    {
        get
        {
            return this._mobile;
        }
        set
        {
            if (this._mobile != value)
            {
                this.RaisePropertyChanging("Mobile");
                this._mobile = value;
                this.RaisePropertyChanged("Mobile");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public string Email
    {
        get
        {
            return this._email;
        }
        set
        {
            if (this._email != value)
            {
                this.RaisePropertyChanging("Email");
                this._email = value;
                this.RaisePropertyChanged("Email");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public decimal? UnitCost
    {
        get
        {
            return this._unitCost;
        }
        set
        {
            // Lifted comparison on decimal?: going from null to 0m is a change, while 0m to 0.00m
            // is not, because decimal equality ignores scale.
            if (this._unitCost != value)
            {
                this.RaisePropertyChanging("UnitCost");
                this._unitCost = value;
                this.RaisePropertyChanged("UnitCost");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public string UserName
    {
        get
        {
            return this._userName;
        }
        set
        {
            if (this._userName != value)
            {
                this.RaisePropertyChanging("UserName");
                this._userName = value;
                this.RaisePropertyChanged("UserName");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public Guid? LoginId
    {
        get
        {
            return this._loginId;
        }
        set
        {
            if (this._loginId != value)
            {
                this.RaisePropertyChanging("LoginId");
                this._loginId = value;
                this.RaisePropertyChanged("LoginId");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public Guid? PartnerId
    {
        get
        {
            return this._partnerId;
        }
        set
        {
            if (this._partnerId != value)
            {
                this.RaisePropertyChanging("PartnerId");
                this._partnerId = value;
                this.RaisePropertyChanged("PartnerId");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public int RoleId
    {
        get
        {
            return this._roleId;
        }
        set
        {
            // Besides its own value, a role change affects the derived Role property, the
            // StaffMembers collections of both the old and new role, and IsNoAccess.
            if (this._roleId != value)
            {
                // Both lookups run before the field is overwritten, because afterwards _roleId
                // would already hold the new key; when the entity is detached both results are
                // null and only this entity's own notifications fire.
                var originalRoleEntity = DomainContext?.FindEntityByKey(typeof(RoleEntity), this._roleId);
                var newRoleEntity = DomainContext?.FindEntityByKey(typeof(RoleEntity), value);

                this.RaisePropertyChanging("RoleId");
                // Role is derived from RoleId, so bindings on Role must hear about the change too.
                this.RaisePropertyChanging("Role");

                // The old role loses this member and the new role gains it, so each parent's
                // StaffMembers view is told to re-evaluate; a role not found in the context is
                // skipped by the null-conditional call.
                originalRoleEntity?.RaisePropertyChanging("StaffMembers");
                newRoleEntity?.RaisePropertyChanging("StaffMembers");

                this._roleId = value;

                this.RaisePropertyChanged("RoleId");
                this.RaisePropertyChanged("Role");

                originalRoleEntity?.RaisePropertyChanged("StaffMembers");
                newRoleEntity?.RaisePropertyChanged("StaffMembers");

                // Runs after every changed event above, so IsNoAccess is refreshed only once
                // RoleId already holds the new value.
                OnRoleIdChanged();
            }
        }
    }


    [DataMember]
    [JsonProperty]
    public Guid? WorkTypeId
    {
        get
        {
            return this._workTypeId;
        }
        set
        {
            if (this._workTypeId != value)
            {
                // Same sequence as RoleId, keyed on a nullable Guid and without an IsNoAccess
                // follow-up.
                var originalWorkTypeEntity = DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), this._workTypeId);
                var newWorkTypeEntity = DomainContext?.FindEntityByKey(typeof(WorkTypeEntity), value);

                this.RaisePropertyChanging("WorkTypeId");
                this.RaisePropertyChanging("WorkType");

                originalWorkTypeEntity?.RaisePropertyChanging("StaffMembers");
                newWorkTypeEntity?.RaisePropertyChanging("StaffMembers");

                this._workTypeId = value;

                this.RaisePropertyChanged("WorkTypeId");
                this.RaisePropertyChanged("WorkType");

                originalWorkTypeEntity?.RaisePropertyChanged("StaffMembers");
                newWorkTypeEntity?.RaisePropertyChanged("StaffMembers");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public int? DeviceType
    {
        get
        {
            return this._deviceType;
        }
        set
        {
            if (this._deviceType != value)
            {
                this.RaisePropertyChanging("DeviceType");
                this._deviceType = value;
                this.RaisePropertyChanged("DeviceType");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public string DeviceToken
    {
        get
        {
            return this._deviceToken;
        }
        set
        {
            if (this._deviceToken != value)
            {
                this.RaisePropertyChanging("DeviceToken");
                this._deviceToken = value;
                this.RaisePropertyChanged("DeviceToken");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public int? HighlightColourAsInt
    {
        get
        {
            return this._highlightColourAsInt;
        }
        set
        {
            if (this._highlightColourAsInt != value)
            {
                this.RaisePropertyChanging("HighlightColourAsInt");
                this._highlightColourAsInt = value;
                this.RaisePropertyChanged("HighlightColourAsInt");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public DateTime CreatedOn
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

    [DataMember]
    [JsonProperty]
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

    [DataMember]
    [JsonProperty]
    public bool SendNotificationsToMobile
    {
        get
        {
            return this._sendNotificationsToMobile;
        }
        set
        {
            if (this._sendNotificationsToMobile != value)
            {
                this.RaisePropertyChanging("SendNotificationsToMobile");
                this._sendNotificationsToMobile = value;
                this.RaisePropertyChanged("SendNotificationsToMobile");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public bool SendNotificationsToEmail
    {
        get
        {
            return this._sendNotificationsToEmail;
        }
        set
        {
            if (this._sendNotificationsToEmail != value)
            {
                this.RaisePropertyChanging("SendNotificationsToEmail");
                this._sendNotificationsToEmail = value;
                this.RaisePropertyChanged("SendNotificationsToEmail");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public bool IsArchived
    {
        get
        {
            return this._isArchived;
        }
        set
        {
            if (this._isArchived != value)
            {
                this.RaisePropertyChanging("IsArchived");
                this._isArchived = value;
                this.RaisePropertyChanged("IsArchived");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public bool HasAvatar
    {
        get
        {
            return this._hasAvatar;
        }
        set
        {
            if (this._hasAvatar != value)
            {
                this.RaisePropertyChanging("HasAvatar");
                this._hasAvatar = value;
                this.RaisePropertyChanged("HasAvatar");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public StaffMemberType Type
    {
        get
        {
            return this._type;
        }
        set
        {
            if (this._type != value)
            {
                this.RaisePropertyChanging("Type");
                this._type = value;
                this.RaisePropertyChanged("Type");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public Guid? OriginalConnectionId
    {
        get
        {
            return this._originalConnectionId;
        }
        set
        {
            if (this._originalConnectionId != value)
            {
                this.RaisePropertyChanging("OriginalConnectionId");
                this._originalConnectionId = value;
                this.RaisePropertyChanged("OriginalConnectionId");
            }
        }
    }

    [DataMember]
    [JsonProperty]
    public Guid? CompanyId
    {
        get
        {
            return this._companyId;
        }
        set
        {
            if (this._companyId != value)
            {
                // Company is resolved from CompanyId on each read, so it is announced alongside
                // the id.
                this.RaisePropertyChanging("CompanyId");
                this.RaisePropertyChanging("Company");

                this._companyId = value;

                this.RaisePropertyChanged("CompanyId");
                this.RaisePropertyChanged("Company");
            }
        }
    }

    public ConnectedCompany Company
    {
        get {
            // Looks the company up in the startup data rather than the DomainContext; the result
            // is null when startup data, its company list or a matching entry is missing.
            return AppContext.Current.StartUpDataHelper.StartupData?.ConnectedCompanies?.FirstOrDefault(c => c.CompanyId == CompanyId);
        }
    }

    public RoleEntity Role
    {
        get {
            // Returns null when the entity is detached or RoleId is 0, so a role whose key is 0
            // can never be reached through this property.
            return DomainContext == null || RoleId == default(int) ? null :  DomainContext.FindEntityByEntityKey<RoleEntity>(new EntityKey(typeof(RoleEntity), RoleId));
        }
        set
        {
            // Compares against the current lookup, so setting the role already resolved for RoleId
            // is a no-op.
            if (Role == value) {
                return;
            }

            if (value != null)
            {
                // A non-null role is accepted only when both entities are attached to the same
                // DomainContext; otherwise it throws with NavigationPropertyDomainContextError and
                // RoleId is left unchanged.
                if (value.DomainContext == null || DomainContext == null || (value.DomainContext != DomainContext))
                {
                    throw new System.Exception(NavigationPropertyDomainContextError);
                }
                // The role's boxed key is unboxed to int; the RoleId setter then raises the full
                // set of id, navigation and parent-collection notifications.
                this.RoleId = (int)value.Key;
            }
            else
            {
                // Clearing stores 0, which the getter reads back as null.
                this.RoleId = default(int);
            }

            // Raised in addition to the Role notification already sent from inside the RoleId
            // setter.
            this.RaisePropertyChanged("Role");
        }
    }

    public WorkTypeEntity WorkType
    {
        get
        {
            // Null when detached or when WorkTypeId has no value; no lookup is attempted in either
            // case.
            return DomainContext == null || !WorkTypeId.HasValue ? null : DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), WorkTypeId));
        }
        set
        {
            if (WorkType == value)
            {
                return;
            }

            if (value != null)
            {
                if (value.DomainContext == null || DomainContext == null || (value.DomainContext != DomainContext))
                {
                    throw new Exception(NavigationPropertyDomainContextError);
                }

                // The work type's boxed key is unboxed to Guid and written through WorkTypeId so
                // its notifications fire.
                this.WorkTypeId = (Guid)value.Key;
            }
            else
            {
                // An empty Guid? is null, which the getter reads back as no work type.
                this.WorkTypeId = new Guid?();
            }

            this.RaisePropertyChanged("WorkType");
        }
    }

    public StaffMemberPreferenceEntity StaffMemberPreference
    {
        get {
            // Reads DomainContext once so the null check and the query use the same context.
            var context = DomainContext;
            if(context == null)
            {
                return null;
            }

            // Linear scan of all preferences; returns the first match by StaffMemberId, or null
            // when there is none.
            return context.GetEntitySet<StaffMemberPreferenceEntity>().FirstOrDefault(p => p.StaffMemberId == Id);
        }
    }

    public IEnumerable<JobStaffMemberEntity> JobStaffMembers
    {
        get
        {
            // Each read builds a new list from a full scan, so the result is a snapshot that later
            // context changes do not update; a DomainContext is required, since there is no null
            // check here as there is in StaffMemberPreference.
            var list = new List<JobStaffMemberEntity>();
            foreach (var e in DomainContext.GetEntitySet<JobStaffMemberEntity>())
            {
                // Key is the boxed Id, so this compares each child's StaffMemberId to this
                // member's Id; the sibling collections below use the same filter.
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<JobTimerEntity> JobTimers
    {
        get {
            var list = new List<JobTimerEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<JobTimerEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<RecurringJobStaffMemberEntity> RecurringJobStaffMembers
    {
        get
        {
            var list = new List<RecurringJobStaffMemberEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<RecurringJobStaffMemberEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<TimesheetEntryEntity> TimesheetEntries
    {
        get
        {
            var list = new List<TimesheetEntryEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<TimesheetEntryEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<ScheduleItemEntity> ScheduleItems
    {
        get
        {
            var list = new List<ScheduleItemEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<ScheduleItemEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<CertificationLicenceEntity> CertificateLicences
    {
        get
        {
            // Unlike its siblings this returns a lazy query, re-run on each enumeration against
            // whatever the entity set holds at that time.
            return this.DomainContext.GetEntitySet<CertificationLicenceEntity>().Where(c => c.StaffMemberId == Id);
        }
    }

    public IEnumerable<JobTaskStaffMemberEntity> JobTaskStaffMembers
    {
        get
        {
            var list = new List<JobTaskStaffMemberEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<JobTaskStaffMemberEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<RecurringJobTaskStaffMemberEntity> RecurringJobTaskStaffMembers
    {
        get
        {
            var list = new List<RecurringJobTaskStaffMemberEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<RecurringJobTaskStaffMemberEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<JobTemplateStaffMemberEntity> JobTemplateStaffMembers
    {
        get
        {
            var list = new List<JobTemplateStaffMemberEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<JobTemplateStaffMemberEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<JobTemplateTaskStaffMemberEntity> JobTemplateTaskStaffMembers
    {
        get
        {
            var list = new List<JobTemplateTaskStaffMemberEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<JobTemplateTaskStaffMemberEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<EnquiryEntity> Enquiries
    {
        get
        {
            var list = new List<EnquiryEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<EnquiryEntity>())
            {
                // Enquiries are linked through the nullable CreatedBy id instead of a
                // StaffMemberId; those with no creator are skipped.
                if (!e.CreatedBy.HasValue || e.CreatedBy.Value != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    public IEnumerable<AppointmentReminderTextEntity> AppointmentReminderTexts
    {
        get
        {
            var list = new List<AppointmentReminderTextEntity>();
            foreach (var e in this.DomainContext.GetEntitySet<AppointmentReminderTextEntity>())
            {
                if (e.StaffMemberId != (Guid)this.Key)
                    continue;
                list.Add(e);
            }
            return list;
        }
    }

    /// <summary>
    /// Lets the base class tell the current role and work type that their StaffMembers collections
    /// changed for the given context, matching the parent notifications sent by the RoleId and
    /// WorkTypeId setters.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        this.RaiseParentCollectionChanged(context, this._roleId, typeof(RoleEntity), "StaffMembers");
        RaiseParentCollectionChanged(context, this._workTypeId, typeof(WorkTypeEntity), "StaffMembers");
    }

    private void OnRoleIdChanged()
    {
        // IsNoAccess is computed from RoleId, so it needs an explicit notification whenever the
        // role changes.
        RaisePropertyChanged("IsNoAccess");
    }

    /// <summary>
    /// Satisfies the interface with the stored integer colour, without conversion.
    /// </summary>
    int? ISelectionItem.HighlightColour => this.HighlightColourAsInt;

    /// <summary>
    /// Not serialized; the setter writes without an equality check, so every assignment, even of
    /// the same object, refreshes the four derived location properties.
    /// </summary>
    public LoginLocationInfo LocationInfo
    {
        get {
            return this._locationInfo;
        }
        set {
            // No changing event and no "LocationInfo" changed event are raised; only the derived
            // properties listed below are announced.
            this._locationInfo=value;

            RaisePropertyChanged("HasLocation");
            RaisePropertyChanged("HasLocationCaption");
            RaisePropertyChanged("Location");
            RaisePropertyChanged("LocationDetailsCaption");
        }
    }

    #region AppointmentSSettings

    [DataMember]
    [JsonProperty]
    public bool MobileJobNotificationsEnabled
    {
        get { return this._mobileJobNotificationsEnabled; }
        set
        {
            // The notification-setting properties use an early return instead of a wrapping if,
            // with the same effect: equal values raise nothing.
            if (this._mobileJobNotificationsEnabled == value)
            {
                return;
            }

            this.RaisePropertyChanging("MobileJobNotificationsEnabled");
            this._mobileJobNotificationsEnabled = value;
            this.RaisePropertyChanged("MobileJobNotificationsEnabled");
        }
    }

    [DataMember]
    [JsonProperty]
    public bool EmailJobNotificationsEnabled
    {
        get { return this._emailJobNotificationsEnabled; }
        set
        {
            if (this._emailJobNotificationsEnabled == value)
            {
                return;
            }

            this.RaisePropertyChanging("EmailJobNotificationsEnabled");
            this._emailJobNotificationsEnabled = value;
            this.RaisePropertyChanged("EmailJobNotificationsEnabled");
        }
    }

    [DataMember]
    [JsonProperty]
    public bool MobileEnquiryNotificationsEnabled
    {
        get { return this._mobileEnquiryNotificationsEnabled; }
        set
        {
            if (this._mobileEnquiryNotificationsEnabled == value)
            {
                return;
            }

            this.RaisePropertyChanging("MobileEnquiryNotificationsEnabled");
            this._mobileEnquiryNotificationsEnabled = value;
            this.RaisePropertyChanged("MobileEnquiryNotificationsEnabled");
        }
    }

    [DataMember]
    [JsonProperty]
    public bool EmailEnquiryNotificationsEnabled
    {
        get { return this._emailEnquiryNotificationsEnabled; }
        set
        {
            if (this._emailEnquiryNotificationsEnabled == value)
            {
                return;
            }

            this.RaisePropertyChanging("EmailEnquiryNotificationsEnabled");
            this._emailEnquiryNotificationsEnabled = value;
            this.RaisePropertyChanged("EmailEnquiryNotificationsEnabled");
        }
    }

    #endregion

    public bool HasLocation
    {
        get {
            // A member with no location record, or one never timestamped, counts as offline.
            if (_locationInfo==null || !_locationInfo.LastUpdated.HasValue) {
                return false;
            }

            // The last update time is converted with
            // AppContext.Current.UTCDateTimeToDatabaseDateTime and extended by the staleness
            // interval; for example an update at 10:00 with a 15-minute interval gives a cutoff of
            // 10:15.
            DateTime cutoff=AppContext.Current.UTCDateTimeToDatabaseDateTime(_locationInfo.LastUpdated.Value) + AppSettings.StaffMemberLocationOutOfDateInterval;

            // Strictly less than: in the example the location is current until GetNow reaches
            // 10:15, and at exactly 10:15 it is already stale.
            return AppContext.Current.GetNow()<cutoff;
        }
    }

    public string HasLocationCaption
    {
        get {
            // Reuses HasLocation, so the caption flips to offline as soon as the last update
            // passes the staleness cutoff.
            if (!HasLocation) {
                return AppStrings.Offline;
            }
            else {
                return AppStrings.Online;
            }
        }
    }

    public GeoLocation Location
    {
        get {
            if (!HasLocation) {
                return null;
            }

            // Relies on Latitude and Longitude having values whenever HasLocation is true; reading
            // .Value on a null coordinate throws InvalidOperationException.
            return new GeoLocation(_locationInfo.Latitude.Value, _locationInfo.Longitude.Value);
        }
    }

    public string LocationDetailsCaption
    {
        get {
            if (!HasLocation) {
                return "";
            }

            // Speed units follow the system country: miles per hour for the United States and
            // United Kingdom, kilometres per hour elsewhere.
            int country=AppContext.Current.SystemOptions.CountryId;

            string speed=
                country==CommonCountries.UnitedStates || country==CommonCountries.UnitedKingdom ? 
                GeoHelper.SpeedToMPHCaption(LocationInfo.Speed.Value) :
                GeoHelper.SpeedToKPHCaption(LocationInfo.Speed.Value);
            
            // Speed, Course and Accuracy are read with .Value, so all three must be set on any
            // location record that counts as current.
            string course=GeoHelper.CourseToCaption(LocationInfo.Course.Value);
            string accuracy=GeoHelper.AccuracyToCaption(LocationInfo.Accuracy.Value);

            // Converted with UTCDateTimeToDatabaseDateTime, as in HasLocation, so the relative
            // time matches the staleness check.
            DateTime localTime=AppContext.Current.UTCDateTimeToDatabaseDateTime(_locationInfo.LastUpdated.Value);
            // The relative time is inserted into the localized LocationLastUpdatedCaption
            // template.
            string time=string.Format(AppStrings.LocationLastUpdatedCaption, DateTimeHelper.FormatRelativeDateTime(localTime, true, false));

            // Produces four parts joined by ", " in a fixed order: speed, course, accuracy,
            // last-updated text.
            return speed+", "+course+", "+accuracy+", "+time;
        }
    }

    public bool IsRegularStaffMember => Type == StaffMemberType.StaffMember;

    public bool IsDirectConnection => DirectConnection != null;

    public Connection DirectConnection
    {
        get {
            // Only members whose Type is Connection can have a direct connection; every other type
            // gets null without searching.
            if (Type != StaffMemberType.Connection)
            {
                return null;
            }

            // Matches in either direction: the current user invited this member, or this member
            // invited the current user, compared by login ids.
            return AppContext.Current.Connections.FirstOrDefault(c => 
                (c.InviterId == AppContext.Current.StaffMember.LoginId && c.InviteeId == LoginId) ||
                (c.InviterId == LoginId && c.InviteeId == AppContext.Current.StaffMember.LoginId));
        }
    }

    public Connection OriginalConnection
    {
        get {
            // Without an id there is nothing to look up, so the connection list is not searched.
            if (!OriginalConnectionId.HasValue) {
                return null;
            }

            // Searches AppContext.Current.Connections, not the DomainContext; null when no
            // connection has the stored id.
            return AppContext.Current.Connections.FirstOrDefault(c => c.Id == OriginalConnectionId);
        }
    }

    /// <summary>
    /// Yields the enum's integer value only for pending connections and null otherwise; the
    /// metadata's EitherValueRequired rules name this property.
    /// </summary>
    public int? ValidationForPendingFixer => Type == StaffMemberType.PendingConnection ? (int)Type : default(int?);

    /// <summary>
    /// Plain auto-properties: no change notifications and no DataMember or JsonProperty attributes,
    /// unlike the stored fields above.
    /// </summary>
    public bool DeviceAuthenticationEnabled {get;set;}

    public bool DeviceAuthenticationSetupCompleted {get;set;}

    /// <summary>
    /// Compares this member's login id with the account owner login id held in
    /// AppContext.Current.CompanyInfo.
    /// </summary>
    public bool IsAccountOwner => LoginId == AppContext.Current.CompanyInfo.AccountOwnerLoginId;

    /// <summary>
    /// Kept current for bindings by the IsNoAccess notification raised in OnRoleIdChanged.
    /// </summary>
    public bool IsNoAccess => RoleId == (int)JalneTia.Role.NoAccess;

    public bool IsConnection => Type == StaffMemberType.Connection;

    public bool IsPendingConnection => Type == StaffMemberType.PendingConnection;

    /// <summary>
    /// True whenever any partner id is present, regardless of its value.
    /// </summary>
    public bool IsPartnerStaff => PartnerId.HasValue;

    /// <summary>
    /// Filters the ScheduleItems snapshot, so it needs an attached DomainContext, and the IsActive
    /// filter is applied lazily each time the result is enumerated.
    /// </summary>
    public IEnumerable<ScheduleItemEntity> ActiveScheduleItems => ScheduleItems.Where(si => si.IsActive);
}
