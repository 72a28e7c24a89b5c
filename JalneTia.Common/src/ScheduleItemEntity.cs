/*
 * Models one scheduled appointment for a staff member, which may link to a job, a job task and an
 * invoice through Guid keys resolved from the DomainContext the entity is attached to. Each stored
 * property setter acts only on a real change, raising changing and changed notifications, and each
 * key setter also notifies the old and new parent entities so their schedule item collections
 * refresh. Navigation properties look up parents by those keys, and setting one writes the key
 * back through the key setter. Nullable date and time wrappers let an editor show blank fields
 * until values are chosen; they fold into StartTime and EndTime, and a start change moves the end
 * to keep the last known duration. Job contact and phone data fall back to the default context
 * when this item is not attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using JalneTia.Models;
using Application = Microsoft.Maui.Controls.Application;
using DateTime = System.DateTime;

namespace JalneTia
{
    /// <summary>
    /// Appointment entity whose validation metadata comes from the nested metadata class and whose
    /// extra checks run through the named validator's Validate method; Key is the Guid Id, which
    /// the base entity uses to find it in a DomainContext.
    /// </summary>
    [Metadata(typeof (ScheduleItemEntityMetadata))]
    [CustomValidator(typeof (ScheduleItemEntityValidator), "Validate")]
    public class ScheduleItemEntity : Entity, IAppointment
    {
        /// <summary>
        /// New items start as accepted, owned by the current company and visible, so IsActive and
        /// IsBillable depend only on later changes.
        /// </summary>
        private ScheduleItemStatus _status = ScheduleItemStatus.Accepted;
        private bool _isOwner = true;
        private bool _visible = true;

        private Guid _id;
        private DateTime _startTime;
        private DateTime _endTime;
        private DateTime _createdOn;
        private string _createdBy;
        private string _notes;
        private Guid _staffMemberId;
        private Guid? _jobId;
        private Guid? _jobTaskId;
        private Guid? _invoiceId;
        private Guid? _connectedCompanyId;
        private Guid? _connectedScheduleItemId;
        private bool _customerEmailNotified;
        private bool _siteEmailNotified;
        private bool _customerSMSEnabled;
        private bool _siteSMSEnabled;
        private DateTime? _smsLastSentOn;
        /// <summary>
        /// Last known gap between EndTime and StartTime, recomputed after every end change;
        /// OnStartTimeChanged adds it to a new start so the appointment keeps its length when
        /// moved.
        /// </summary>
        private TimeSpan? _timeDifference;
        /// <summary>
        /// Cached default end offered before an end time is chosen; null until first read or set,
        /// then filled by the SuggestedEndTime getter.
        /// </summary>
        private DateTime? _suggestedEndTime;
        private string _optionalMessage;

        /// <summary>
        /// Exposes Id as the entity key used by the context for lookups.
        /// </summary>
        public override object Key
        {
            get { return Id; }
        }

        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return this._id; }
            // The key may only change while detached; once a DomainContext holds the entity, a
            // different value throws so the context's key index stays valid. Setting the same
            // value is a no-op even when attached.
            set
            {
                if (this._id != value)
                {
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime StartTime
        {
            get { return this._startTime; }
            // After the field changes, OnStartTimeChanged refreshes dependent captions and may
            // move EndTime as well, so one start assignment can raise end notifications too.
            set
            {
                if (this._startTime != value)
                {
                    this.RaisePropertyChanging("StartTime");
                    this._startTime = value;
                    this.RaisePropertyChanged("StartTime");
                    this.OnStartTimeChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime EndTime
        {
            get { return this._endTime; }
            // OnEndTimeChanged runs after the store and recomputes the saved duration from the
            // current StartTime.
            set
            {
                if (this._endTime != value)
                {
                    this.RaisePropertyChanging("EndTime");
                    this._endTime = value;
                    this.RaisePropertyChanged("EndTime");
                    this.OnEndTimeChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get { return this._createdOn; }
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

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get { return this._createdBy; }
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

        [JsonProperty]
        [DataMember]
        public string Notes
        {
            get { return this._notes; }
            set
            {
                if (this._notes != value)
                {
                    this.RaisePropertyChanging("Notes");
                    this._notes = value;
                    this.RaisePropertyChanged("Notes");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid StaffMemberId
        {
            get { return this._staffMemberId; }
            // Both parent staff members are resolved before the field changes, because the old
            // parent can only be found with the old key. The order is: changing on this item and
            // both parents, store the key, then changed on all of them, so bound lists see a
            // consistent before and after. Without a context both lookups yield null and only this
            // item is notified.
            set
            {
                if (this._staffMemberId != value)
                {
                    // An unknown key, or Guid.Empty, simply finds no entity and leaves that parent
                    // out of the notifications.
                    var old = (StaffMemberEntity)this.DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), _staffMemberId);
                    var newValue = (StaffMemberEntity)this.DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), value);
                    this.RaisePropertyChanging("StaffMemberId");
                    this.RaisePropertyChanging("StaffMember");
                    old?.RaisePropertyChanging("ScheduleItems");
                    newValue?.RaisePropertyChanging("ScheduleItems");
                    this._staffMemberId = value;
                    this.RaisePropertyChanged("StaffMemberId");
                    this.RaisePropertyChanged("StaffMember");
                    old?.RaisePropertyChanged("ScheduleItems");
                    newValue?.RaisePropertyChanged("ScheduleItems");
                    this.OnStaffMemberIdChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? JobId
        {
            get { return this._jobId; }
            // Same before/after pattern as StaffMemberId, but the old and new jobs also get
            // VisibleScheduleItems and ActiveScheduleItems changed, since those filtered lists
            // include or drop this item depending on which job it points to.
            set
            {
                if (this._jobId != value)
                {
                    var old = (JobEntity)this.DomainContext?.FindEntityByKey(typeof(JobEntity), _jobId);
                    var newValue = (JobEntity)this.DomainContext?.FindEntityByKey(typeof(JobEntity), value);
                    this.RaisePropertyChanging("JobId");
                    this.RaisePropertyChanging("Job");
                    old?.RaisePropertyChanging("ScheduleItems");
                    newValue?.RaisePropertyChanging("ScheduleItems");
                    this._jobId = value;
                    this.RaisePropertyChanged("JobId");
                    this.RaisePropertyChanged("Job");
                    old?.RaisePropertyChanged("ScheduleItems");
                    old?.RaisePropertyChanged("VisibleScheduleItems");
                    old?.RaisePropertyChanged("ActiveScheduleItems");
                    newValue?.RaisePropertyChanged("ScheduleItems");
                    newValue?.RaisePropertyChanged("VisibleScheduleItems");
                    newValue?.RaisePropertyChanged("ActiveScheduleItems");
                    this.OnJobIdChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? JobTaskId
        {
            get { return this._jobTaskId; }
            // Moves the item between job task collections; unlike the other key setters it has no
            // follow-up hook, so nothing beyond JobTask and the two ScheduleItems lists is
            // refreshed.
            set
            {
                if (this._jobTaskId != value)
                {
                    var old = (JobTaskEntity)this.DomainContext?.FindEntityByKey(typeof(JobTaskEntity), _jobTaskId);
                    var newValue = (JobTaskEntity)this.DomainContext?.FindEntityByKey(typeof(JobTaskEntity), value);
                    this.RaisePropertyChanging("JobTaskId");
                    this.RaisePropertyChanging("JobTask");
                    old?.RaisePropertyChanging("ScheduleItems");
                    newValue?.RaisePropertyChanging("ScheduleItems");
                    this._jobTaskId = value;
                    this.RaisePropertyChanged("JobTaskId");
                    this.RaisePropertyChanged("JobTask");
                    old?.RaisePropertyChanged("ScheduleItems");
                    newValue?.RaisePropertyChanged("ScheduleItems");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? InvoiceId
        {
            get { return this._invoiceId; }
            // Moves the item between invoice collections, then OnInvoiceIdChanged refreshes
            // InvoicedStatus when attached.
            set
            {
                if (this._invoiceId != value)
                {
                    var old = (InvoiceEntity)this.DomainContext?.FindEntityByKey(typeof(InvoiceEntity), _invoiceId);
                    var newValue = (InvoiceEntity)this.DomainContext?.FindEntityByKey(typeof(InvoiceEntity), value);
                    this.RaisePropertyChanging("InvoiceId");
                    this.RaisePropertyChanging("Invoice");
                    old?.RaisePropertyChanging("ScheduleItems");
                    newValue?.RaisePropertyChanging("ScheduleItems");
                    this._invoiceId = value;
                    this.RaisePropertyChanged("InvoiceId");
                    this.RaisePropertyChanged("Invoice");
                    old?.RaisePropertyChanged("ScheduleItems");
                    newValue?.RaisePropertyChanged("ScheduleItems");
                    this.OnInvoiceIdChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public ScheduleItemStatus Status
        {
            get { return this._status; }
            // OnStatusChanged tells the linked job to refresh ActiveScheduleItems, because a
            // Cancelled status removes the item from that list.
            set
            {
                if (this._status != value)
                {
                    this.RaisePropertyChanging("Status");
                    this._status = value;
                    this.RaisePropertyChanged("Status");
                    this.OnStatusChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? ConnectedCompanyId
        {
            get { return this._connectedCompanyId; }
            // ConnectedCompany is computed from this key, so its changed notification is raised
            // here even though it has no backing field.
            set
            {
                if (this._connectedCompanyId != value)
                {
                    this.RaisePropertyChanging("ConnectedCompanyId");
                    this._connectedCompanyId = value;
                    this.RaisePropertyChanged("ConnectedCompanyId");
                    this.RaisePropertyChanged("ConnectedCompany");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid? ConnectedScheduleItemId
        {
            get { return this._connectedScheduleItemId; }
            set
            {
                if (this._connectedScheduleItemId != value)
                {
                    this.RaisePropertyChanging("ConnectedScheduleItemId");
                    this._connectedScheduleItemId = value;
                    this.RaisePropertyChanged("ConnectedScheduleItemId");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IsOwner
        {
            get { return this._isOwner; }
            set
            {
                if (this._isOwner != value)
                {
                    this.RaisePropertyChanging("IsOwner");
                    this._isOwner = value;
                    this.RaisePropertyChanged("IsOwner");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public bool Visible
        {
            get { return this._visible; }
            // Visibility affects both the job's visible and active lists, which OnVisibleChanged
            // refreshes.
            set
            {
                if (this._visible != value)
                {
                    this.RaisePropertyChanging("Visible");
                    this._visible = value;
                    this.RaisePropertyChanged("Visible");
                    this.OnVisibleChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public bool CustomerEmailNotified
        {
            get { return this._customerEmailNotified; }
            set
            {
                if (this._customerEmailNotified != value)
                {
                    this.RaisePropertyChanging("CustomerEmailNotified");
                    this._customerEmailNotified = value;
                    this.RaisePropertyChanged("CustomerEmailNotified");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public bool SiteEmailNotified
        {
            get { return this._siteEmailNotified; }
            set 
            {
                if (this._siteEmailNotified != value)
                {
                    this.RaisePropertyChanging("SiteEmailNotified");
                    this._siteEmailNotified = value;
                    this.RaisePropertyChanged("SiteEmailNotified");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public bool CustomerSMSEnabled
        {
            get { return this._customerSMSEnabled; }
            set
            {
                if (this._customerSMSEnabled != value)
                {
                    this.RaisePropertyChanging("CustomerSMSEnabled");
                    this._customerSMSEnabled = value;
                    this.RaisePropertyChanged("CustomerSMSEnabled");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public bool SiteSMSEnabled
        {
            get { return this._siteSMSEnabled; }
            set
            {
                if (this._siteSMSEnabled != value)
                {
                    this.RaisePropertyChanging("SiteSMSEnabled");
                    this._siteSMSEnabled = value;
                    this.RaisePropertyChanged("SiteSMSEnabled");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime? SMSLastSentOn
        {
            get { return this._smsLastSentOn; }
            set
            {
                if (this._smsLastSentOn != value)
                {
                    this.RaisePropertyChanging("SMSLastSentOn");
                    this._smsLastSentOn = value;
                    this.RaisePropertyChanged("SMSLastSentOn");
                }
            }
        }

        public InvoiceEntity Invoice
        {
            // Returns null when detached, when no invoice key is set or when the key is
            // Guid.Empty; otherwise the context lookup decides.
            get
            {
                if (this.DomainContext != null && this.InvoiceId != Guid.Empty && this.InvoiceId.HasValue)
                {
                    return this.DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), this.InvoiceId));
                }
                return null;
            }
            // Setting goes through InvoiceId, which already raises the key, navigation and parent
            // notifications; the final Invoice changed event is an extra one after that.
            set
            {
                if (this.Invoice != value)
                {
                    if (value != null)
                    {
                        // A non-null invoice must belong to the very same context as this item; a
                        // detached invoice, a detached item or two different contexts all throw
                        // before any key changes.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        this.InvoiceId = (Guid?)value.Key;
                    }
                    else
                    {
                        this.InvoiceId = null;
                    }

                    this.RaisePropertyChanged("Invoice");
                }
            }
        }

        public JobEntity Job
        {
            get
            {
                // Same resolution rule as Invoice: no context, no key or an empty key gives null.
                if (this.DomainContext != null && this.JobId != Guid.Empty && this.JobId.HasValue)
                {
                    return this.DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
                }
                return null;
            }
            set
            {
                // Assigning null clears JobId; assigning a job from another context throws before
                // anything changes.
                if (this.Job != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        this.JobId = (Guid?)value.Key;
                    }
                    else
                    {
                        this.JobId = null;
                    }

                    this.RaisePropertyChanged("Job");
                }
            }
        }

        public StaffMemberEntity StaffMember
        {
            get
            {
                // StaffMemberId is a non-nullable Guid, so the empty Guid stands for no staff
                // member here.
                if (this.DomainContext == null || this.StaffMemberId == default(Guid))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), this.StaffMemberId));
            }
            set
            {
                if (this.StaffMember != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        // Clearing the staff member writes the empty Guid rather than null,
                        // matching the non-nullable key.
                        this.StaffMemberId = (Guid)value.Key;
                    }
                    else
                    {
                        this.StaffMemberId = default(Guid);
                    }

                    this.RaisePropertyChanged("StaffMember");
                }
            }
        }

        public JobTaskEntity JobTask
        {
            get
            {
                // Same resolution rule as Job and Invoice, using JobTaskId.
                if (this.DomainContext != null && this.JobTaskId != Guid.Empty && this.JobTaskId.HasValue)
                {
                    return this.DomainContext.FindEntityByEntityKey<JobTaskEntity>(new EntityKey(typeof(JobTaskEntity), this.JobTaskId));
                }
                return null;
            }
            set
            {
                // Same-context check as the other navigation setters; null clears JobTaskId.
                if (this.JobTask != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        this.JobTaskId = (Guid?)value.Key;
                    }
                    else
                    {
                        this.JobTaskId = null;
                    }

                    this.RaisePropertyChanged("JobTask");
                }
            }
        }

        public IEnumerable<ScheduleItemSubContractorEntity> ScheduleItemSubContractors
        {
            // Builds a new list on every read by scanning all ScheduleItemSubContractorEntity rows
            // in the context and keeping those whose ScheduleItemId equals this item's Id; an
            // empty list means no matches.
            get
            {
                var lstResult = new List<ScheduleItemSubContractorEntity>();
                foreach (var entity in this.DomainContext.GetEntitySet<ScheduleItemSubContractorEntity>())
                {
                    if (entity.ScheduleItemId == (Guid)this.Key)
                    {
                        lstResult.Add(entity);
                    }
                }
                return lstResult;
            }
        }

        /// <summary>
        /// Raises collection-changed notifications on each parent this item currently points to,
        /// using the stored keys: staff member, the job's three schedule item lists, job task and
        /// invoice.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._staffMemberId, typeof(StaffMemberEntity), "ScheduleItems");
            this.RaiseParentCollectionChanged(context, this._jobId, typeof(JobEntity), "ScheduleItems");
            this.RaiseParentCollectionChanged(context, this._jobId, typeof(JobEntity), "VisibleScheduleItems");
            this.RaiseParentCollectionChanged(context, this._jobId, typeof(JobEntity), "ActiveScheduleItems");
            this.RaiseParentCollectionChanged(context, this._jobTaskId, typeof(JobTaskEntity), "ScheduleItems");
            this.RaiseParentCollectionChanged(context, this._invoiceId, typeof(InvoiceEntity), "ScheduleItems");
        }

        /// <summary>
        /// Refreshes start-based captions, then keeps the end consistent. With no end time chosen
        /// yet, only the suggestion is updated, to one hour after the new start. With an end time
        /// set, the end follows the start by the saved duration; with no saved duration yet, the
        /// end is pushed one hour later and the duration taken from the result.
        /// </summary>
        private void OnStartTimeChanged()
        {
            this.RaisePropertyChanged("NullableStartDate");
            this.RaisePropertyChanged("NullableStartTime");
            this.RaisePropertyChanged("Caption");
            this.RaisePropertyChanged("StartTimeAndEndTimeCaption");
            if (this.NullableEndTime == null)
            {
                SuggestedEndTime = this.StartTime.AddHours(1);
            }
            else
            {
                if (!_timeDifference.HasValue)
                {
                    // Setting NullableEndTime runs the EndTime setter, whose OnEndTimeChanged also
                    // stores the duration; the next line stores the same value again from the same
                    // two times.
                    this.NullableEndTime = EndTime.AddHours(1);
                    _timeDifference = EndTime - StartTime;
                }
                else
                {
                    // Example: start 09:00, end 10:30, saved duration 1.5 h; moving the start to
                    // 11:00 sets the end to 12:30. Only the time of day of that sum is kept:
                    // NullableEndTime combines it with NullableEndDate, so the date stays the
                    // current end date.
                    this.NullableEndTime = StartTime.Add(_timeDifference.Value);
                }
            }
        }

        /// <summary>
        /// Refreshes end-based captions and stores the new duration, which the next start change
        /// reuses. Example: start 09:00 and end set to 11:15 gives 2 h 15 min.
        /// </summary>
        private void OnEndTimeChanged()
        {
            this.RaisePropertyChanged("NullableEndDate");
            this.RaisePropertyChanged("NullableEndTime");
            this.RaisePropertyChanged("Caption");
            this.RaisePropertyChanged("StartTimeAndEndTimeCaption");

            //Set the time difference property
            _timeDifference = EndTime - StartTime;
        }

        /// <summary>
        /// The name, colour and caption shown for the item all come from the staff member, so they
        /// are refreshed when the key changes.
        /// </summary>
        private void OnStaffMemberIdChanged()
        {
            this.RaisePropertyChanged("StaffMemberName");
            this.RaisePropertyChanged("BackgroundColor");
            this.RaisePropertyChanged("Caption");
        }

        /// <summary>
        /// Every property that reads through the job, such as contact emails, phone checks,
        /// captions and task lists, is refreshed when the job key changes.
        /// </summary>
        private void OnJobIdChanged()
        {
            this.RaisePropertyChanged("HasPossibleNotificationEmails");
            this.RaisePropertyChanged("HasValidSMSNumbers");
            this.RaisePropertyChanged("JobCustomerEmail");
            this.RaisePropertyChanged("JobSiteEmail");
            this.RaisePropertyChanged("Caption");
            this.RaisePropertyChanged("JobTasksFromJob");
            this.RaisePropertyChanged("IsJobSelected");
            this.RaisePropertyChanged("JobSiteAddress");
            this.RaisePropertyChanged("JobCustomerAndCustomerLocationCaption");
            this.RaisePropertyChanged("JobCustomerMobileNumber");
            this.RaisePropertyChanged("HasValidCustomerNumber");
            this.RaisePropertyChanged("JobSiteMobileNumber");
            this.RaisePropertyChanged("HasValidSiteNumber");
        }

        /// <summary>
        /// InvoicedStatus is only announced for attached entities that are not being copied, so
        /// loading items into the domain does not fire it.
        /// </summary>
        private void OnInvoiceIdChanged()
        {
            // Do not fire when being used to load into domain
            if (this.DomainContext == null || this.InCopyOperation)
            {
                return;
            }

            this.RaisePropertyChanged("InvoicedStatus");
        }

        /// <summary>
        /// Status feeds IsActive, which the job's ActiveScheduleItems list depends on; nothing is
        /// raised when the job does not resolve.
        /// </summary>
        private void OnStatusChanged()
        {
            if (this.Job != null) this.Job.RaisePropertyChanged("ActiveScheduleItems");
        }

        /// <summary>
        /// Visible feeds both the job's visible list and IsActive, so both job lists are refreshed.
        /// </summary>
        private void OnVisibleChanged()
        {
            if (this.Job != null) this.Job.RaisePropertyChanged("VisibleScheduleItems");
            if (this.Job != null) this.Job.RaisePropertyChanged("ActiveScheduleItems");
        }

        /// <summary>
        /// Each nullable wrapper has its own flag. All four start true, so a new appointment shows
        /// blank date and time fields even though StartTime and EndTime hold default values;
        /// OnLoaded clears them for loaded items.
        /// </summary>
        private bool _isNullableStartDateNull = true;

        /// <summary>
        /// Date part of StartTime, or null while the start date is marked unset.
        /// </summary>
        public DateTime? NullableStartDate
        {
            get
            {
                if (_isNullableStartDateNull)
                {
                    return null;
                }
                else
                {
                    return this.StartTime.Date;
                }
            }
            // Rebuilds StartTime from the new date and the current start time of day, or midnight
            // when that is unset. When a start date is chosen and no end date exists yet, the end
            // date is set to the same day.
            set
            {
                if (value != this.NullableStartDate)
                {
                    // The flag must change before StartTime is rebuilt so the getters read the new
                    // state during the notifications that follow.
                    _isNullableStartDateNull = !value.HasValue;
                    this.StartTime = CombineDateAndTime(value, this.NullableStartTime);
                    // If starttime or endtime not set then set that as well
                    if (value.HasValue && this.NullableEndDate == null)
                    {
                        this.NullableEndDate = value;
                    }
                }
            }
        }

        private bool _isNullableEndDateNull = true;

        /// <summary>
        /// Date part of EndTime, or null while the end date is marked unset.
        /// </summary>
        public DateTime? NullableEndDate
        {
            get
            {
                if (_isNullableEndDateNull)
                {
                    return null;
                }
                else
                {
                    return this.EndTime.Date;
                }
            }
            // Rebuilds EndTime from the new date and the current end time of day; a null date
            // makes CombineDateAndTime fall back to DateTime.MinValue.
            set
            {
                if (value != this.NullableEndDate)
                {
                    _isNullableEndDateNull = !value.HasValue;
                    this.EndTime = CombineDateAndTime(value, this.NullableEndTime);
                }
            }
        }

        private bool _isNullableStartTimeNull = true;

        /// <summary>
        /// Returns the full StartTime, not only its time; setters of the wrappers take only its
        /// TimeOfDay.
        /// </summary>
        public DateTime? NullableStartTime
        {
            get
            {
                if (_isNullableStartTimeNull)
                {
                    return null;
                }
                else
                {
                    return this.StartTime;
                }
            }
            // Combines the start date, or DateTime.MinValue when unset, with this time of day; the
            // resulting StartTime change can also move EndTime through OnStartTimeChanged.
            set
            {
                if (value != this.NullableStartTime)
                {
                    _isNullableStartTimeNull = !value.HasValue;
                    this.StartTime = CombineDateAndTime(this.NullableStartDate, value);
                }
            }
        }

        private bool _isNullableEndTimeNull = true;

        /// <summary>
        /// Returns the full EndTime once an end time is marked set; OnStartTimeChanged tests this
        /// for null to decide between suggesting and shifting the end.
        /// </summary>
        public DateTime? NullableEndTime
        {
            get
            {
                if (_isNullableEndTimeNull)
                {
                    return null;
                }
                else
                {
                    return this.EndTime;
                }
            }
            // Combines the end date with the new time of day and stores it in EndTime, which
            // recomputes the saved duration.
            set
            {
                if (value != this.NullableEndTime)
                {
                    _isNullableEndTimeNull = !value.HasValue;
                    this.EndTime = CombineDateAndTime(this.NullableEndDate, value);
                }
            }
        }

        /// <summary>
        /// Items in the Added state show a fixed new-appointment text. Otherwise the text has one
        /// line each for job number, customer name, site address, task name, staff name and notes,
        /// skipping any that are null or empty; with none of them the result is an empty string,
        /// and every line ends with a line break.
        /// </summary>
        public string Caption
        {
            get
            {
                if (this.EntityState == EntityState.Added)
                {
                    return AppStrings.NewAppointment;
                }

                var displayText = new StringBuilder();

                if (!string.IsNullOrEmpty(this.Job?.JobNumber))
                {
                    displayText.AppendLine(this.Job.JobNumber);
                }

                if (!string.IsNullOrEmpty(this.Job?.Customer?.CustomerName))
                {
                    displayText.AppendLine(this.Job.Customer.CustomerName);
                }

                if (!string.IsNullOrEmpty(this.Job?.SiteAddress))
                {
                    displayText.AppendLine(this.Job.SiteAddress);
                }

                if (!string.IsNullOrEmpty(this.JobTask?.DisplayName))
                {
                    displayText.AppendLine(this.JobTask.DisplayName);
                }

                if (!string.IsNullOrEmpty(this.StaffMember?.FullName))
                {
                    displayText.AppendLine(this.StaffMember.FullName);
                }

                if (!string.IsNullOrEmpty(this.Notes))
                {
                    displayText.AppendLine(this.Notes);
                }

                return displayText.ToString();
            }
        }

        /// <summary>
        /// Null without a staff member; pending connections get the fixed zinc colour instead of
        /// their own highlight colour.
        /// </summary>
        public int? BackgroundColor
        {
            get
            {
                if (this.StaffMember == null)
                {
                    return null;
                }

                if (this.StaffMember.Type == StaffMemberType.PendingConnection)
                {
                    //Use Zinc For Pending Connections
                    return StyleHelper.FromSKColorToColorInt(StyleHelper.Zinc.ToSKColor());
                }

                return this.StaffMember.HighlightColourAsInt;
            }
        }

        /// <summary>
        /// Colour of the linked job's status, or null when there is no job or no status.
        /// </summary>
        public int? CategoryColor
        {
            get
            {
                if (this.Job?.JobStatus == null)
                {
                    return null;
                }

                return this.Job.JobStatus.HighlightColourAsInt;
            }
        }

        /// <summary>
        /// Description of the linked job's status, or null when either is missing.
        /// </summary>
        public string CategoryCaption
        {
            get
            {
                if (this.Job == null || this.Job.JobStatus == null)
                {
                    return null;
                }

                return this.Job.JobStatus.Description;
            }
        }

        /// <summary>
        /// Editing needs both the current user's role to allow dispatching jobs and this item to be
        /// owned locally.
        /// </summary>
        public bool IsEditable => AppContext.Current.StaffMember.Role.CanDispatchJobs && this.IsOwner == true;

        /// <summary>
        /// Items spanning different calendar days show start and end dates; same-day items show
        /// start and end times only.
        /// </summary>
        public string StartTimeAndEndTimeCaption
        {
            get
            {
                if (this.StartTime.Date != this.EndTime.Date)
                {
                    return DateTimeHelper.FormatDate(this.StartTime) + " - " + DateTimeHelper.FormatDate(this.EndTime);
                }
                else
                {
                    return DateTimeHelper.FormatTime(this.StartTime) + " - " + DateTimeHelper.FormatTime(this.EndTime);
                }
            }
        }

        /// <summary>
        /// Decided only by whether InvoiceId has a value; the invoice itself is not looked up.
        /// </summary>
        public InvoicedStatus InvoicedStatus
        {
            get
            {
                if (!this.InvoiceId.HasValue)
                {
                    return InvoicedStatus.NotInvoiced;
                }
                else
                {
                    return InvoicedStatus.Invoiced;
                }
            }
        }

        /// <summary>
        /// Active means visible and not cancelled; any other status counts as active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.Visible == true && this.Status != ScheduleItemStatus.Cancelled;
            }
        }

        /// <summary>
        /// On first read, with nothing cached, the suggestion is the working-day start on
        /// StartTime's date plus one hour. Example: WorkingDayStart 8 gives 09:00 on the start
        /// date. The result is cached, so later start changes alter it only through the setter.
        /// </summary>
        public DateTime SuggestedEndTime
        {
            get
            {
                if (_suggestedEndTime == null)
                {
                    //Default Start Time to Working Start Time Setting
                    var startTime = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayStart));
                    var newStartTime = this.StartTime.Date.Add(startTime);
                    _suggestedEndTime = newStartTime.AddHours(1);
                }
                return _suggestedEndTime.Value;
            }
            set
            {
                this.SetProperty(ref _suggestedEndTime, value);
            }
        }

        /// <summary>
        /// Takes the calendar day from date and the time of day from time. A null date becomes
        /// DateTime.MinValue and a null time leaves midnight. Example: a date at 14:00 plus a time
        /// of 09:30 gives that day at 09:30.
        /// </summary>
        private DateTime CombineDateAndTime(DateTime? date, DateTime? time)
        {
            if (date == null)
            {
                // Set a default date
                date = DateTime.MinValue;
            }

            var newDate = date.Value.Date;
            if (time != null)
            {
                newDate = newDate.Add(time.Value.TimeOfDay);
            }

            return newDate;
        }

        /// <summary>
        /// Loaded items carry real start and end values, so all four nullable wrappers are marked
        /// as set and show those values instead of blanks.
        /// </summary>
        protected override void OnLoaded(DomainContext context)
        {
            this._isNullableStartDateNull = false;
            this._isNullableStartTimeNull = false;
            this._isNullableEndDateNull = false;
            this._isNullableEndTimeNull = false;
        }

        /// <summary>
        /// Looked up on every read in the startup data's connected companies by ConnectedCompanyId;
        /// null when startup data or the list is missing or no company matches.
        /// </summary>
        public ConnectedCompany ConnectedCompany =>
            AppContext.Current.StartUpDataHelper.StartupData?.ConnectedCompanies?.FirstOrDefault(c =>
                c.CompanyId == this.ConnectedCompanyId);

        /// <summary>
        /// False when no job can be found, even through the default context; otherwise true if the
        /// customer or the site has an email.
        /// </summary>
        public bool HasPossibleNotificationEmails
        {
            get
            {
                if (this.JobFromAttachedDomainContextOrDefault != null)
                {
                    return !string.IsNullOrEmpty(this.JobCustomerEmail) || !string.IsNullOrEmpty(this.JobSiteEmail);
                }
                return false;
            }
        }

        /// <summary>
        /// True only for a customer number that passed validation, since JobCustomerMobileNumber
        /// returns an empty string otherwise.
        /// </summary>
        public bool HasValidCustomerNumber
        {
            get { return this.JobCustomerMobileNumber != null && !string.IsNullOrEmpty(this.JobCustomerMobileNumber); }
        }

        public bool HasValidSiteNumber
        {
            get { return this.JobSiteMobileNumber != null && !string.IsNullOrEmpty(this.JobSiteMobileNumber); }
        }

        /// <summary>
        /// True when at least one of the customer and site numbers is valid.
        /// </summary>
        public bool HasValidSMSNumbers
        {
            get { return this.HasValidCustomerNumber || this.HasValidSiteNumber; }
        }

        /// <summary>
        /// Prefers the job resolved through this item's own context; when that gives null, such as
        /// for a detached item, the job is searched in the default context's Jobs by the stored
        /// key. A null key matches no job.
        /// </summary>
        private JobEntity JobFromAttachedDomainContextOrDefault => Job 
                                                                  ?? MellatraDomainContext.Default.Jobs.FirstOrDefault(j => j.Id == _jobId);

        /// <summary>
        /// Customer email of the job found through the fallback lookup; null when any step is
        /// missing.
        /// </summary>
        public string JobCustomerEmail
        {
            get
            {
                return this.JobFromAttachedDomainContextOrDefault?.CustomerEmail;
            }
        }

        /// <summary>
        /// Email of the job's customer location, reached through the same fallback job lookup.
        /// </summary>
        public string JobSiteEmail
        {
            get
            {
                return this.JobFromAttachedDomainContextOrDefault?.CustomerLocation?.Email;
            }
        }

        /// <summary>
        /// Returns the customer mobile number only when it is non-empty and the phone helper's
        /// first result reports it valid, including its country code check; every other case gives
        /// an empty string, never null.
        /// </summary>
        public string JobCustomerMobileNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(this.JobFromAttachedDomainContextOrDefault?.Customer?.MobileNumber))
                {
                    if (PhoneNumberHelper.ValidatePhoneNumberIncludingCountryCodeMatch(this.JobFromAttachedDomainContextOrDefault?.Customer?.MobileNumber).Item1)
                    {
                        return this.JobFromAttachedDomainContextOrDefault?.Customer?.MobileNumber;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Finds the job's customer location in the default context by the job's
        /// CustomerLocationId, then applies the same non-empty and validation rule as the customer
        /// number. With no job the id is null, no location matches and the result is an empty
        /// string.
        /// </summary>
        public string JobSiteMobileNumber
        {
            get
            {
                var location = MellatraDomainContext.Default.CustomerLocations.FirstOrDefault(l => l.Id == this.JobFromAttachedDomainContextOrDefault?.CustomerLocationId);
                if (!string.IsNullOrEmpty(location?.MobileNumber))
                {
                    if (PhoneNumberHelper.ValidatePhoneNumberIncludingCountryCodeMatch(location.MobileNumber).Item1)
                    {
                        return location.MobileNumber;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// True when the customer email exists and is marked to notify, or the site email exists
        /// and is marked to notify; each flag counts only together with its own email.
        /// </summary>
        public bool HasSelectedEmailToSend
        {
            get
            {
                return !string.IsNullOrEmpty(this.JobCustomerEmail) && this.CustomerEmailNotified ||
                       !string.IsNullOrEmpty(this.JobSiteEmail) && this.SiteEmailNotified;
            }
        }

        /// <summary>
        /// Free text for an outgoing notification; it uses SetProperty instead of the
        /// changing/changed pattern and has no JsonProperty or DataMember marker, unlike the stored
        /// fields.
        /// </summary>
        public string OptionalMessage
        {
            get => _optionalMessage;
            set => SetProperty(ref _optionalMessage, value);
        }

        /// <summary>
        /// The small properties that follow read straight through StaffMember or Job and are kept
        /// current by OnStaffMemberIdChanged and OnJobIdChanged.
        /// </summary>
        public string StaffMemberName => this.StaffMember?.FullName;

        public bool IsJobSelected => Job != null;

        public IEnumerable<JobTaskEntity> JobTasksFromJob => Job?.JobTasks;

        public string JobSiteAddress => Job?.SiteAddress;

        public string JobCustomerAndCustomerLocationCaption => Job?.CustomerAndCustomerLocationCaption;

        /// <summary>
        /// An item counts as connected when its staff member is not a regular staff member, when it
        /// points to a connected schedule item, or when it is not owned locally; the checks run in
        /// that order and the first true one wins.
        /// </summary>
        public bool IsConnectedAppointment
        {
            get
            {
                if (StaffMember != null && StaffMember.IsRegularStaffMember is false)
                {
                    return true;
                }

                if (ConnectedScheduleItemId != null)
                {
                    return true;
                }

                return IsOwner == false;
            }
        }

        /// <summary>
        /// Billable items must be visible and assigned to a regular staff member; status plays no
        /// part here.
        /// </summary>
        public bool IsBillable => this.Visible && this.StaffMember != null && this.StaffMember.IsRegularStaffMember;

        /// <summary>
        /// Supplies the validation rules named on the class: a staff member, a start time and an
        /// end time are required. The rules target the nullable wrappers, so a start or end left
        /// blank in the editor counts as missing even though StartTime and EndTime always hold a
        /// value.
        /// </summary>
        public class ScheduleItemEntityMetadata
        {
            [ValueRequired]
            [Description(typeof(AppStrings), "StaffMember")]
            public StaffMemberEntity StaffMember { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), "StartTime")]
            public DateTime? NullableStartTime { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), "EndTime")]
            public DateTime? NullableEndTime { get; set; }
        }
    }
}
