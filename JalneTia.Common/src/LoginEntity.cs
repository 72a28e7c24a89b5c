/*
 * Represents a login record as an observable entity. Each property setter ignores an equal value;
 * otherwise it wraps the store of its backing field in the changing and changed notifications
 * inherited from Entity. The Guid Id is the Key and cannot change once the entity belongs to a
 * DomainContext. PartnerId and LastCompanyId are foreign keys: their setters also notify the
 * derived Partner and LastCompany navigation properties and the "Logins" property of the old and
 * new parent found in the same context. The child collections are rebuilt on each read by scanning
 * the context's entity sets for items whose LoginId matches this Key.
 */
namespace JalneTia {
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

public class LoginEntity : Entity {
    
    /// <summary>
    /// Backing fields for the stored properties. The shown code writes each one only inside its
    /// matching setter, so every change passes through the notifications.
    /// OnRaiseParentCollectionChangeNotifications reads the two parent ids directly.
    /// </summary>
    private Guid _Id;
    private string _FullName;
    private string _UserName;
    private string _Email;
    private int _Salt;
    private string _Password;
    private string _Pin;
    private bool _IsPasswordReset;
    private string _DesktopOSVersion;
    private string _DesktopClientVersion;
    /// <summary>
    /// Nullable fields start as null, so a new entity has no app level, login time, location,
    /// parent or session count until one is set.
    /// </summary>
    private Nullable<int> _DesktopClientAppLevel;
    private string _MobileOSVersion;
    private string _MobileClientVersion;
    private Nullable<int> _MobileClientAppLevel;
    private Nullable<DateTime> _LastLogin;
    private Nullable<double> _LocationLatitude;
    private Nullable<double> _LocationLongitude;
    private Nullable<double> _LocationSpeed;
    private Nullable<double> _LocationCourse;
    private Nullable<double> _LocationAccuracy;
    private Nullable<DateTime> _LocationLastUpdated;
    private Nullable<Guid> _PartnerId;
    private Nullable<Guid> _LastCompanyId;
    private Nullable<int> _NumberOfSessions;
    private string _ExternalId1;
    private string _ExternalId2;
    /// <summary>
    /// CreatedOn is not nullable and starts as DateTime.MinValue until it is assigned.
    /// </summary>
    private DateTime _CreatedOn;
    private string _CreatedBy;

    /// <summary>
    /// Marked for both Json.NET and data-contract serialization, as is every stored property below.
    /// The computed Key, navigation and collection properties carry neither attribute.
    /// </summary>
    [JsonProperty]
    [DataMember]
    public Guid Id {
        get {
            return _Id;
        }
        set {
            // An equal value returns early, so no notifications fire; Guid equality compares by
            // value.
            if ((_Id == value)) {
                return;
            }
            // This check comes after the equality test. Reassigning the same Id to an attached
            // entity is therefore allowed, any other value throws, and a detached entity may still
            // receive a new Id.
            if ((this.DomainContext != null)) {
                throw new Exception(Entity.KeyPropertyChangeError);
            }
            // Changing is raised before the store and Changed after it, the order every setter
            // here follows. A handler run during the first call still reads the old value, and one
            // run during the second reads the new one.
            this.RaisePropertyChanging("Id");
            this._Id = value;
            this.RaisePropertyChanged("Id");
        }
    }

    [JsonProperty]
    [DataMember]
    public string FullName {
        get {
            return _FullName;
        }
        set {
            // String == compares content, so assigning an equal string from another instance does
            // nothing. Null and the empty string count as different values, so switching between
            // them raises both notifications.
            if ((_FullName == value)) {
                return;
            }
            this.RaisePropertyChanging("FullName");
            this._FullName = value;
            this.RaisePropertyChanged("FullName");
        }
    }

    [JsonProperty]
    [DataMember]
    public string UserName {
        get {
            return _UserName;
        }
        set {
            if ((_UserName == value)) {
                return;
            }
            this.RaisePropertyChanging("UserName");
            this._UserName = value;
            this.RaisePropertyChanged("UserName");
        }
    }

    [JsonProperty]
    [DataMember]
    public string Email {
        get {
            return _Email;
        }
        set {
            if ((_Email == value)) {
                return;
            }
            this.RaisePropertyChanging("Email");
            this._Email = value;
            this.RaisePropertyChanged("Email");
        }
    }

    [JsonProperty]
    [DataMember]
    public int Salt {
        get {
            return _Salt;
        }
        set {
            if ((_Salt == value)) {
                return;
            }
            this.RaisePropertyChanging("Salt");
            this._Salt = value;
            this.RaisePropertyChanged("Salt");
        }
    }

    [JsonProperty]
    [DataMember]
    public string Password {
        get {
            return _Password;
        }
        set {
            if ((_Password == value)) {
                return;
            }
            this.RaisePropertyChanging("Password");
            this._Password = value;
            this.RaisePropertyChanged("Password");
        }
    }

    [JsonProperty]
    [DataMember]
    public string Pin {
        get {
            return _Pin;
        }
        set {
            if ((_Pin == value)) {
                return;
            }
            this.RaisePropertyChanging("Pin");
            this._Pin = value;
            this.RaisePropertyChanged("Pin");
        }
    }

    [JsonProperty]
    [DataMember]
    public bool IsPasswordReset {
        get {
            return _IsPasswordReset;
        }
        set {
            if ((_IsPasswordReset == value)) {
                return;
            }
            this.RaisePropertyChanging("IsPasswordReset");
            this._IsPasswordReset = value;
            this.RaisePropertyChanged("IsPasswordReset");
        }
    }

    [JsonProperty]
    [DataMember]
    public string DesktopOSVersion {
        get {
            return _DesktopOSVersion;
        }
        set {
            if ((_DesktopOSVersion == value)) {
                return;
            }
            this.RaisePropertyChanging("DesktopOSVersion");
            this._DesktopOSVersion = value;
            this.RaisePropertyChanged("DesktopOSVersion");
        }
    }

    [JsonProperty]
    [DataMember]
    public string DesktopClientVersion {
        get {
            return _DesktopClientVersion;
        }
        set {
            if ((_DesktopClientVersion == value)) {
                return;
            }
            this.RaisePropertyChanging("DesktopClientVersion");
            this._DesktopClientVersion = value;
            this.RaisePropertyChanged("DesktopClientVersion");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<int> DesktopClientAppLevel {
        get {
            return _DesktopClientAppLevel;
        }
        set {
            // Lifted equality on nullables: null equals null, but null against 5 is unequal. Both
            // clearing a value and setting one from null therefore count as changes.
            if ((_DesktopClientAppLevel == value)) {
                return;
            }
            this.RaisePropertyChanging("DesktopClientAppLevel");
            this._DesktopClientAppLevel = value;
            this.RaisePropertyChanged("DesktopClientAppLevel");
        }
    }

    [JsonProperty]
    [DataMember]
    public string MobileOSVersion {
        get {
            return _MobileOSVersion;
        }
        set {
            if ((_MobileOSVersion == value)) {
                return;
            }
            this.RaisePropertyChanging("MobileOSVersion");
            this._MobileOSVersion = value;
            this.RaisePropertyChanged("MobileOSVersion");
        }
    }

    [JsonProperty]
    [DataMember]
    public string MobileClientVersion {
        get {
            return _MobileClientVersion;
        }
        set {
            if ((_MobileClientVersion == value)) {
                return;
            }
            this.RaisePropertyChanging("MobileClientVersion");
            this._MobileClientVersion = value;
            this.RaisePropertyChanged("MobileClientVersion");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<int> MobileClientAppLevel {
        get {
            return _MobileClientAppLevel;
        }
        set {
            if ((_MobileClientAppLevel == value)) {
                return;
            }
            this.RaisePropertyChanging("MobileClientAppLevel");
            this._MobileClientAppLevel = value;
            this.RaisePropertyChanged("MobileClientAppLevel");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<DateTime> LastLogin {
        get {
            return _LastLogin;
        }
        set {
            // DateTime equality compares ticks only, so a value with the same ticks but a
            // different Kind is treated as equal and skipped.
            if ((_LastLogin == value)) {
                return;
            }
            this.RaisePropertyChanging("LastLogin");
            this._LastLogin = value;
            this.RaisePropertyChanged("LastLogin");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<double> LocationLatitude {
        get {
            return _LocationLatitude;
        }
        set {
            // Double equality makes NaN unequal to itself, so assigning NaN when the field already
            // holds NaN raises the notifications again.
            if ((_LocationLatitude == value)) {
                return;
            }
            this.RaisePropertyChanging("LocationLatitude");
            this._LocationLatitude = value;
            this.RaisePropertyChanged("LocationLatitude");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<double> LocationLongitude {
        get {
            return _LocationLongitude;
        }
        set {
            if ((_LocationLongitude == value)) {
                return;
            }
            this.RaisePropertyChanging("LocationLongitude");
            this._LocationLongitude = value;
            this.RaisePropertyChanged("LocationLongitude");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<double> LocationSpeed {
        get {
            return _LocationSpeed;
        }
        set {
            if ((_LocationSpeed == value)) {
                return;
            }
            this.RaisePropertyChanging("LocationSpeed");
            this._LocationSpeed = value;
            this.RaisePropertyChanged("LocationSpeed");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<double> LocationCourse {
        get {
            return _LocationCourse;
        }
        set {
            if ((_LocationCourse == value)) {
                return;
            }
            this.RaisePropertyChanging("LocationCourse");
            this._LocationCourse = value;
            this.RaisePropertyChanged("LocationCourse");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<double> LocationAccuracy {
        get {
            return _LocationAccuracy;
        }
        set {
            if ((_LocationAccuracy == value)) {
                return;
            }
            this.RaisePropertyChanging("LocationAccuracy");
            this._LocationAccuracy = value;
            this.RaisePropertyChanged("LocationAccuracy");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<DateTime> LocationLastUpdated {
        get {
            return _LocationLastUpdated;
        }
        set {
            if ((_LocationLastUpdated == value)) {
                return;
            }
            this.RaisePropertyChanging("LocationLastUpdated");
            this._LocationLastUpdated = value;
            this.RaisePropertyChanged("LocationLastUpdated");
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<Guid> PartnerId {
        get {
            return _PartnerId;
        }
        set {
            if ((_PartnerId == value)) {
                return;
            }
            // Both parents are looked up before the field changes, because afterwards _PartnerId
            // already holds the new id and the old partner could not be found by it. Without a
            // context both stay null, and only this entity's notifications fire.
            Entity oldParent = ((this.DomainContext == null) 
                        ? null
                        : this.DomainContext.FindEntityByKey(typeof(PartnerEntity), _PartnerId));
            Entity newParent = ((this.DomainContext == null) 
                        ? null
                        : this.DomainContext.FindEntityByKey(typeof(PartnerEntity), value));
            this.RaisePropertyChanging("PartnerId");
            // Partner is derived from PartnerId, so its listeners are told as well.
            this.RaisePropertyChanging("Partner");
            // Each parent that was found is told its "Logins" property is changing, since this
            // login leaves one parent and joins the other.
            if ((oldParent != null)) {
                oldParent.RaisePropertyChanging("Logins");
            }
            if ((newParent != null)) {
                newParent.RaisePropertyChanging("Logins");
            }
            // Worked case, moving from partner A to partner B: Changing fires for PartnerId,
            // Partner, A "Logins" and B "Logins", then the field is stored, then Changed fires in
            // the same order.
            this._PartnerId = value;
            this.RaisePropertyChanged("PartnerId");
            this.RaisePropertyChanged("Partner");
            if ((oldParent != null)) {
                oldParent.RaisePropertyChanged("Logins");
            }
            if ((newParent != null)) {
                newParent.RaisePropertyChanged("Logins");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<Guid> LastCompanyId {
        get {
            return _LastCompanyId;
        }
        set {
            if ((_LastCompanyId == value)) {
                return;
            }
            // Same pattern as PartnerId, with CompanyEntity as the parent type; the notified
            // parent property is also named "Logins".
            Entity oldParent = ((this.DomainContext == null) 
                        ? null
                        : this.DomainContext.FindEntityByKey(typeof(CompanyEntity), _LastCompanyId));
            Entity newParent = ((this.DomainContext == null) 
                        ? null
                        : this.DomainContext.FindEntityByKey(typeof(CompanyEntity), value));
            this.RaisePropertyChanging("LastCompanyId");
            this.RaisePropertyChanging("LastCompany");
            if ((oldParent != null)) {
                oldParent.RaisePropertyChanging("Logins");
            }
            if ((newParent != null)) {
                newParent.RaisePropertyChanging("Logins");
            }
            this._LastCompanyId = value;
            this.RaisePropertyChanged("LastCompanyId");
            this.RaisePropertyChanged("LastCompany");
            if ((oldParent != null)) {
                oldParent.RaisePropertyChanged("Logins");
            }
            if ((newParent != null)) {
                newParent.RaisePropertyChanged("Logins");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public Nullable<int> NumberOfSessions {
        get {
            return _NumberOfSessions;
        }
        set {
            if ((_NumberOfSessions == value)) {
                return;
            }
            this.RaisePropertyChanging("NumberOfSessions");
            this._NumberOfSessions = value;
            this.RaisePropertyChanged("NumberOfSessions");
        }
    }

    [JsonProperty]
    [DataMember]
    public string ExternalId1 {
        get {
            return _ExternalId1;
        }
        set {
            if ((_ExternalId1 == value)) {
                return;
            }
            this.RaisePropertyChanging("ExternalId1");
            this._ExternalId1 = value;
            this.RaisePropertyChanged("ExternalId1");
        }
    }

    [JsonProperty]
    [DataMember]
    public string ExternalId2 {
        get {
            return _ExternalId2;
        }
        set {
            if ((_ExternalId2 == value)) {
                return;
            }
            this.RaisePropertyChanging("ExternalId2");
            this._ExternalId2 = value;
            this.RaisePropertyChanged("ExternalId2");
        }
    }

    [JsonProperty]
    [DataMember]
    public DateTime CreatedOn {
        get {
            return _CreatedOn;
        }
        set {
            if ((_CreatedOn == value)) {
                return;
            }
            this.RaisePropertyChanging("CreatedOn");
            this._CreatedOn = value;
            this.RaisePropertyChanged("CreatedOn");
        }
    }

    [JsonProperty]
    [DataMember]
    public string CreatedBy {
        get {
            return _CreatedBy;
        }
        set {
            if ((_CreatedBy == value)) {
                return;
            }
            this.RaisePropertyChanging("CreatedBy");
            this._CreatedBy = value;
            this.RaisePropertyChanged("CreatedBy");
        }
    }

    /// <summary>
    /// The identity used for key lookups. It returns the Guid boxed as object, which the collection
    /// properties below unbox with (Guid)this.Key.
    /// </summary>
    public override object Key {
        get {
            return this.Id;
        }
    }

    public CompanyEntity LastCompany {
        get {
            // Returns null when the entity is detached or LastCompanyId is null. Otherwise the
            // company is looked up again on each read rather than held as a reference.
            if (((this.DomainContext == null) 
                        || !(this.LastCompanyId.HasValue))) {
                return null;
            }
            return this.DomainContext.FindEntityByEntityKey<CompanyEntity>(new EntityKey(typeof(CompanyEntity), this.LastCompanyId));
        }
        set {
            // Compares with the currently resolved company, so assigning the company already
            // linked does nothing.
            if ((this.LastCompany == value)) {
                return;
            }
            if ((value != null)) {
                // A company can be linked only when both entities share the same DomainContext.
                // Either side being detached throws, so a detached login can only have LastCompany
                // set to null.
                if (((value.DomainContext == null) 
                            || ((this.DomainContext == null) 
                            || (value.DomainContext != this.DomainContext)))) {
                    throw new Exception(Entity.NavigationPropertyDomainContextError);
                }
                // Only the id is stored; its setter raises this entity's notifications and
                // notifies both companies. value.Key must box a Guid for this unboxing cast to
                // Nullable<Guid> to succeed.
                this.LastCompanyId = ((Nullable<Guid>)(value.Key));
            }
            else {
                // Assigning null clears the id, and through the id setter the previous company is
                // notified that its "Logins" changed.
                this.LastCompanyId = default(Nullable<Guid>);
            }
            this.RaisePropertyChanged("LastCompany");
        }
    }

    /// <summary>
    /// Mirrors LastCompany for PartnerEntity. It is null when detached or unset, it is looked up on
    /// each read, and its setter requires a shared DomainContext and writes only PartnerId.
    /// </summary>
    public PartnerEntity Partner {
        get {
            if (((this.DomainContext == null) 
                        || !(this.PartnerId.HasValue))) {
                return null;
            }
            return this.DomainContext.FindEntityByEntityKey<PartnerEntity>(new EntityKey(typeof(PartnerEntity), this.PartnerId));
        }
        set {
            if ((this.Partner == value)) {
                return;
            }
            if ((value != null)) {
                if (((value.DomainContext == null) 
                            || ((this.DomainContext == null) 
                            || (value.DomainContext != this.DomainContext)))) {
                    throw new Exception(Entity.NavigationPropertyDomainContextError);
                }
                this.PartnerId = ((Nullable<Guid>)(value.Key));
            }
            else {
                this.PartnerId = default(Nullable<Guid>);
            }
            this.RaisePropertyChanged("Partner");
        }
    }

    /// <summary>
    /// Builds a new list on every read by scanning every ApplicationErrorEntity in the context and
    /// keeping those whose LoginId equals this Key. The cost grows with the size of the set, not
    /// with the number of matches. DomainContext is used without a null check, so the entity must
    /// be attached before this is read.
    /// </summary>
    public IEnumerable<ApplicationErrorEntity> ApplicationErrors {
        get {
            List<ApplicationErrorEntity> results = new List<ApplicationErrorEntity>();
            foreach (ApplicationErrorEntity entry in this.DomainContext.GetEntitySet<ApplicationErrorEntity>()) {
                if ((entry.LoginId != ((Guid)(this.Key)))) {
                    continue;
                }
                results.Add(entry);
            }
            return results;
        }
    }

    /// <summary>
    /// Same full scan as ApplicationErrors, over LoginCompanyEntity items, with the same need for
    /// an attached context.
    /// </summary>
    public IEnumerable<LoginCompanyEntity> LoginCompanies {
        get {
            List<LoginCompanyEntity> results = new List<LoginCompanyEntity>();
            foreach (LoginCompanyEntity entry in this.DomainContext.GetEntitySet<LoginCompanyEntity>()) {
                if ((entry.LoginId != ((Guid)(this.Key)))) {
                    continue;
                }
                results.Add(entry);
            }
            return results;
        }
    }

    /// <summary>
    /// Same full scan, over PasswordResetRequestEntity items; the result is a fresh list that
    /// callers may modify without affecting the context.
    /// </summary>
    public IEnumerable<PasswordResetRequestEntity> PasswordResetRequests {
        get {
            List<PasswordResetRequestEntity> results = new List<PasswordResetRequestEntity>();
            foreach (PasswordResetRequestEntity entry in this.DomainContext.GetEntitySet<PasswordResetRequestEntity>()) {
                if ((entry.LoginId != ((Guid)(this.Key)))) {
                    continue;
                }
                results.Add(entry);
            }
            return results;
        }
    }

    /// <summary>
    /// Same full scan, over SessionEntity items.
    /// </summary>
    public IEnumerable<SessionEntity> Sessions {
        get {
            List<SessionEntity> results = new List<SessionEntity>();
            foreach (SessionEntity entry in this.DomainContext.GetEntitySet<SessionEntity>()) {
                if ((entry.LoginId != ((Guid)(this.Key)))) {
                    continue;
                }
                results.Add(entry);
            }
            return results;
        }
    }

    /// <summary>
    /// Reports this login to the "Logins" property of both parent types in the given context. It
    /// uses the raw backing ids, so a null id is passed on as it is.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
        this.RaiseParentCollectionChanged(context, this._PartnerId, typeof(PartnerEntity), "Logins");
        this.RaiseParentCollectionChanged(context, this._LastCompanyId, typeof(CompanyEntity), "Logins");
    }
}
}
