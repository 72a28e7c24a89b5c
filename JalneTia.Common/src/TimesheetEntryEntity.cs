/*
 * Represents one timesheet entry as a change-tracked entity whose setters raise property-changing
 * and property-changed notifications, and whose foreign-key setters also notify the old and new
 * parent's TimesheetEntries collection through the shared DomainContext. Navigation properties
 * such as Job or StaffMember are looked up by key in that context on each read, and they are
 * written by setting the matching key. Time is held in StartTime, EndTime and Duration. The
 * nullable date, time and TimeSpan properties keep these three in step in one of two modes chosen
 * by SystemOptions.UseDurationForTimesheets: date plus duration, or date plus start and end times.
 * Changes to the staff member or work type recompute the unit cost, and changes that touch hours
 * or links ask the linked job and job task to refresh their timesheet totals.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Runtime.Serialization;






namespace JalneTia
{
    /// <summary>
    /// The metadata type supplies required-value and description rules for StaffMember and
    /// WorkType, and the custom validator attribute points at the Validate member of
    /// TimesheetEntryEntityValidator.
    /// </summary>
    [Metadata(typeof(TimesheetEntryEntity.TimesheetEntryEntityMetadata))]
    [CustomValidator(typeof(TimesheetEntryEntityValidator), "Validate")]
    public class TimesheetEntryEntity : Entity
    {
        private System.Guid _Id;

        private System.DateTime _CreatedOn;

        private string _CreatedBy;

        private System.DateTime _StartTime;

        private System.DateTime _EndTime;

        private double _Duration;

        private string _Notes;

        private System.Guid _StaffMemberId;

        private System.Nullable<System.Guid> _JobId;

        private System.Nullable<System.Guid> _JobTaskId;

        private System.Guid _WorkTypeId;

        /// <summary>
        /// Filled by RecalculateStaffMemberUnitCost whenever the staff member or work type changes;
        /// it is a stored value, not read live from either parent.
        /// </summary>
        private decimal _StaffMemberUnitCost;

        private System.Nullable<System.Guid> _InvoiceId;

        /// <summary>
        /// Time values exposed through NullableStartTime and NullableEndTime; null means that time
        /// has not been entered yet, even though the non-nullable StartTime and EndTime always hold
        /// some value.
        /// </summary>
        private System.Nullable<System.DateTime> _nullableStartTime;

        private System.Nullable<System.DateTime> _nullableEndTime;

        /// <summary>
        /// Last known EndTime minus StartTime, set when the end changes outside duration mode;
        /// OnStartTimeChanged uses it to move the end by the same gap when the start moves. It
        /// stays null until an end time has been applied.
        /// </summary>
        private System.Nullable<System.TimeSpan> _timeDifference;

        /// <summary>
        /// Cache behind SuggestedEndTime; null means the getter will compute it from
        /// WorkingDayStart on the next read.
        /// </summary>
        public System.Nullable<System.DateTime> _suggestedEndTime;

        /// <summary>
        /// The entity key is the Id, so DomainContext lookups and EntityKey instances for this type
        /// are built from it.
        /// </summary>
        public override object Key
        {
            get { return this.Id; }
        }

        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((_Id != value))
                {
                    // The key may only change while the entry is detached; once a DomainContext
                    // holds the entry, assigning a different Id throws with
                    // KeyPropertyChangeError.
                    if ((this.DomainContext != null))
                    {
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.DateTime CreatedOn
        {
            get
            {
                return this._CreatedOn;
            }
            set
            {
                if ((_CreatedOn != value))
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._CreatedOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get
            {
                return this._CreatedBy;
            }
            set
            {
                if ((_CreatedBy != value))
                {
                    this.RaisePropertyChanging("CreatedBy");
                    this._CreatedBy = value;
                    this.RaisePropertyChanged("CreatedBy");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.DateTime StartTime
        {
            get
            {
                return this._StartTime;
            }
            set
            {
                if ((_StartTime != value))
                {
                    this.RaisePropertyChanging("StartTime");
                    this._StartTime = value;
                    this.RaisePropertyChanged("StartTime");
                    // The hook runs after the changed notification, so listeners have seen the new
                    // StartTime before the end time and captions are adjusted.
                    this.OnStartTimeChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.DateTime EndTime
        {
            get
            {
                return this._EndTime;
            }
            set
            {
                if ((_EndTime != value))
                {
                    this.RaisePropertyChanging("EndTime");
                    this._EndTime = value;
                    this.RaisePropertyChanged("EndTime");
                    this.OnEndTimeChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public double Duration
        {
            get
            {
                return this._Duration;
            }
            set
            {
                if ((_Duration != value))
                {
                    this.RaisePropertyChanging("Duration");
                    this._Duration = value;
                    this.RaisePropertyChanged("Duration");
                    // Duration feeds the captions and the job totals, so the hook refreshes them
                    // after every change.
                    this.OnDurationChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string Notes
        {
            get
            {
                return this._Notes;
            }
            set
            {
                if ((_Notes != value))
                {
                    this.RaisePropertyChanging("Notes");
                    this._Notes = value;
                    this.RaisePropertyChanged("Notes");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.Guid StaffMemberId
        {
            get
            {
                return this._StaffMemberId;
            }
            set
            {
                if ((_StaffMemberId != value))
                {
                    // Both parents are looked up before the key changes, the old one by the
                    // current key and the new one by value. Each can then raise changing and
                    // changed notifications on its TimesheetEntries around the write. Without a
                    // DomainContext both stay null and only this entry's own notifications are
                    // raised.
                    StaffMemberEntity _oldParentStaffMember = this.DomainContext != null ? (StaffMemberEntity)this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), this._StaffMemberId) : null;
                    StaffMemberEntity _newParentStaffMember = this.DomainContext != null ? (StaffMemberEntity)this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), value) : null;
                    // Changing is raised for the StaffMember navigation property as well as for
                    // the key, because that property is resolved from the key.
                    this.RaisePropertyChanging("StaffMemberId");
                    this.RaisePropertyChanging("StaffMember");
                    if (_oldParentStaffMember != null)
                    {
                        _oldParentStaffMember.RaisePropertyChanging("TimesheetEntries");
                    }
                    if (_newParentStaffMember != null)
                    {
                        _newParentStaffMember.RaisePropertyChanging("TimesheetEntries");
                    }
                    this._StaffMemberId = value;
                    this.RaisePropertyChanged("StaffMemberId");
                    this.RaisePropertyChanged("StaffMember");
                    if (_oldParentStaffMember != null)
                    {
                        _oldParentStaffMember.RaisePropertyChanged("TimesheetEntries");
                    }
                    if (_newParentStaffMember != null)
                    {
                        _newParentStaffMember.RaisePropertyChanged("TimesheetEntries");
                    }
                    // Runs after all notifications, so OnStaffMemberChanged resolves the new
                    // StaffMember through the context.
                    this.OnStaffMemberChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.Nullable<System.Guid> JobId
        {
            get
            {
                return this._JobId;
            }
            set
            {
                if ((_JobId != value))
                {
                    // Same pattern as StaffMemberId; here the lookup receives the nullable key as
                    // it stands, null included.
                    JobEntity _oldParentJob = this.DomainContext != null ? (JobEntity)this.DomainContext.FindEntityByKey(typeof(JobEntity), this._JobId) : null;
                    JobEntity _newParentJob = this.DomainContext != null ? (JobEntity)this.DomainContext.FindEntityByKey(typeof(JobEntity), value) : null;
                    this.RaisePropertyChanging("JobId");
                    this.RaisePropertyChanging("Job");
                    if (_oldParentJob != null)
                    {
                        _oldParentJob.RaisePropertyChanging("TimesheetEntries");
                    }
                    if (_newParentJob != null)
                    {
                        _newParentJob.RaisePropertyChanging("TimesheetEntries");
                    }
                    this._JobId = value;
                    this.RaisePropertyChanged("JobId");
                    this.RaisePropertyChanged("Job");
                    if (_oldParentJob != null)
                    {
                        _oldParentJob.RaisePropertyChanged("TimesheetEntries");
                    }
                    if (_newParentJob != null)
                    {
                        _newParentJob.RaisePropertyChanged("TimesheetEntries");
                    }
                    // OnJobIdChanged refreshes InvoicedStatus, then OnJobChanged clears a job task
                    // left behind when the job is removed. Both do nothing while detached or
                    // during a copy.
                    this.OnJobIdChanged();
                    this.OnJobChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.Nullable<System.Guid> JobTaskId
        {
            get
            {
                return this._JobTaskId;
            }
            set
            {
                if ((_JobTaskId != value))
                {
                    // Same old-and-new-parent notification pattern as the other foreign keys,
                    // applied to the job task.
                    JobTaskEntity _oldParentJobTask = this.DomainContext != null ? (JobTaskEntity)this.DomainContext.FindEntityByKey(typeof(JobTaskEntity), this._JobTaskId) : null;
                    JobTaskEntity _newParentJobTask = this.DomainContext != null ? (JobTaskEntity)this.DomainContext.FindEntityByKey(typeof(JobTaskEntity), value) : null;
                    this.RaisePropertyChanging("JobTaskId");
                    this.RaisePropertyChanging("JobTask");
                    if (_oldParentJobTask != null)
                    {
                        _oldParentJobTask.RaisePropertyChanging("TimesheetEntries");
                    }
                    if (_newParentJobTask != null)
                    {
                        _newParentJobTask.RaisePropertyChanging("TimesheetEntries");
                    }
                    this._JobTaskId = value;
                    this.RaisePropertyChanged("JobTaskId");
                    this.RaisePropertyChanged("JobTask");
                    if (_oldParentJobTask != null)
                    {
                        _oldParentJobTask.RaisePropertyChanged("TimesheetEntries");
                    }
                    if (_newParentJobTask != null)
                    {
                        _newParentJobTask.RaisePropertyChanged("TimesheetEntries");
                    }

                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.Guid WorkTypeId
        {
            get
            {
                return this._WorkTypeId;
            }
            set
            {
                if ((_WorkTypeId != value))
                {
                    // Same pattern for the non-nullable work type key; Guid.Empty is the value
                    // used for no work type.
                    WorkTypeEntity _oldParentWorkType = this.DomainContext != null ? (WorkTypeEntity)this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), this._WorkTypeId) : null;
                    WorkTypeEntity _newParentWorkType = this.DomainContext != null ? (WorkTypeEntity)this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value) : null;
                    this.RaisePropertyChanging("WorkTypeId");
                    this.RaisePropertyChanging("WorkType");
                    if (_oldParentWorkType != null)
                    {
                        _oldParentWorkType.RaisePropertyChanging("TimesheetEntries");
                    }
                    if (_newParentWorkType != null)
                    {
                        _newParentWorkType.RaisePropertyChanging("TimesheetEntries");
                    }
                    this._WorkTypeId = value;
                    this.RaisePropertyChanged("WorkTypeId");
                    this.RaisePropertyChanged("WorkType");
                    if (_oldParentWorkType != null)
                    {
                        _oldParentWorkType.RaisePropertyChanged("TimesheetEntries");
                    }
                    if (_newParentWorkType != null)
                    {
                        _newParentWorkType.RaisePropertyChanged("TimesheetEntries");
                    }
                    // Recomputes the unit cost, which may fall back to the work type's cost, and
                    // asks the job and job task to refresh their totals.
                    this.OnWorkTypeChanged();
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal StaffMemberUnitCost
        {
            get
            {
                return this._StaffMemberUnitCost;
            }
            set
            {
                if ((_StaffMemberUnitCost != value))
                {
                    this.RaisePropertyChanging("StaffMemberUnitCost");
                    this._StaffMemberUnitCost = value;
                    this.RaisePropertyChanged("StaffMemberUnitCost");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.Nullable<System.Guid> InvoiceId
        {
            get
            {
                return this._InvoiceId;
            }
            set
            {
                if ((_InvoiceId != value))
                {
                    // Same pattern for the invoice key; null means the entry is on no invoice.
                    InvoiceEntity _oldParentInvoice = this.DomainContext != null ? (InvoiceEntity)this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), this._InvoiceId) : null;
                    InvoiceEntity _newParentInvoice = this.DomainContext != null ? (InvoiceEntity)this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), value) : null;
                    this.RaisePropertyChanging("InvoiceId");
                    this.RaisePropertyChanging("Invoice");
                    if (_oldParentInvoice != null)
                    {
                        _oldParentInvoice.RaisePropertyChanging("TimesheetEntries");
                    }
                    if (_newParentInvoice != null)
                    {
                        _newParentInvoice.RaisePropertyChanging("TimesheetEntries");
                    }
                    this._InvoiceId = value;
                    this.RaisePropertyChanged("InvoiceId");
                    this.RaisePropertyChanged("Invoice");
                    if (_oldParentInvoice != null)
                    {
                        _oldParentInvoice.RaisePropertyChanged("TimesheetEntries");
                    }
                    if (_newParentInvoice != null)
                    {
                        _newParentInvoice.RaisePropertyChanged("TimesheetEntries");
                    }
                    // Refreshes InvoicedStatus and asks the job and job task to refresh their
                    // totals, unless the entry is detached or being copied.
                    this.OnInvoiceIdChanged();
                }
            }
        }

        /// <summary>
        /// Resolved on each read by looking up InvoiceId in the DomainContext, so nothing is cached
        /// here. It returns null when the entry is detached or no invoice id is set.
        /// </summary>
        public InvoiceEntity Invoice
        {
            get
            {
                if (((this.DomainContext == null)
                            || (this.InvoiceId == default(System.Nullable<System.Guid>))))
                {
                    return null;
                }
                EntityKey entityKey = new EntityKey(typeof(InvoiceEntity), this.InvoiceId);
                return this.DomainContext.FindEntityByEntityKey<InvoiceEntity>(entityKey);
            }
            set
            {
                // Compares by reference with the currently resolved invoice, and an equal value
                // does nothing. A non-null value must be attached to this entry's own
                // DomainContext, and this entry must be attached too; otherwise
                // NavigationPropertyDomainContextError is thrown.
                if ((this.Invoice != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Only the key is stored. The InvoiceId setter raises all key and parent
                        // notifications, and this setter then raises Invoice changed once more.
                        this.InvoiceId = ((System.Nullable<System.Guid>)(value.Key));
                    }
                    else
                    {
                        // Clearing the navigation property sets the key to null, which also makes
                        // InvoicedStatus report NotInvoiced when a job is set.
                        this.InvoiceId = default(System.Nullable<System.Guid>);
                    }
                    this.RaisePropertyChanged("Invoice");
                }
            }
        }

        /// <summary>
        /// Resolved from JobId on each read in the same way as Invoice; the setter requires the
        /// same shared DomainContext and writes only JobId.
        /// </summary>
        public JobEntity Job
        {
            get
            {
                if (((this.DomainContext == null)
                            || (this.JobId == default(System.Nullable<System.Guid>))))
                {
                    return null;
                }
                EntityKey entityKey = new EntityKey(typeof(JobEntity), this.JobId);
                return this.DomainContext.FindEntityByEntityKey<JobEntity>(entityKey);
            }
            set
            {
                if ((this.Job != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.JobId = ((System.Nullable<System.Guid>)(value.Key));
                    }
                    else
                    {
                        this.JobId = default(System.Nullable<System.Guid>);
                    }
                    this.RaisePropertyChanged("Job");
                }
            }
        }

        /// <summary>
        /// WorkTypeId is a non-nullable Guid, so Guid.Empty means no work type, both when the
        /// getter returns null and when the setter clears it.
        /// </summary>
        public WorkTypeEntity WorkType
        {
            get
            {
                if (((this.DomainContext == null)
                            || (this.WorkTypeId == default(System.Guid))))
                {
                    return null;
                }
                EntityKey entityKey = new EntityKey(typeof(WorkTypeEntity), this.WorkTypeId);
                return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(entityKey);
            }
            set
            {
                if ((this.WorkType != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.WorkTypeId = ((System.Guid)(value.Key));
                    }
                    else
                    {
                        this.WorkTypeId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("WorkType");
                }
            }
        }

        /// <summary>
        /// Resolved from StaffMemberId like WorkType. Assigning here goes through StaffMemberId, so
        /// OnStaffMemberChanged runs when the key changes.
        /// </summary>
        public StaffMemberEntity StaffMember
        {
            get
            {
                if (((this.DomainContext == null)
                            || (this.StaffMemberId == default(System.Guid))))
                {
                    return null;
                }
                EntityKey entityKey = new EntityKey(typeof(StaffMemberEntity), this.StaffMemberId);
                return this.DomainContext.FindEntityByEntityKey<StaffMemberEntity>(entityKey);
            }
            set
            {
                if ((this.StaffMember != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.StaffMemberId = ((System.Guid)(value.Key));
                    }
                    else
                    {
                        this.StaffMemberId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("StaffMember");
                }
            }
        }

        /// <summary>
        /// Resolved from JobTaskId like Job. OnJobChanged assigns null here to drop a task when its
        /// job is removed.
        /// </summary>
        public JobTaskEntity JobTask
        {
            get
            {
                if (((this.DomainContext == null)
                            || (this.JobTaskId == default(System.Nullable<System.Guid>))))
                {
                    return null;
                }
                EntityKey entityKey = new EntityKey(typeof(JobTaskEntity), this.JobTaskId);
                return this.DomainContext.FindEntityByEntityKey<JobTaskEntity>(entityKey);
            }
            set
            {
                if ((this.JobTask != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null)
                                    || ((this.DomainContext == null)
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.JobTaskId = ((System.Nullable<System.Guid>)(value.Key));
                    }
                    else
                    {
                        this.JobTaskId = default(System.Nullable<System.Guid>);
                    }
                    this.RaisePropertyChanged("JobTask");
                }
            }
        }

        #region Notify collection changed of properties of associated types
        /// <summary>
        /// Overrides the base hook so that all five possible parents (staff member, job, job task,
        /// work type and invoice) get a TimesheetEntries collection-changed notification for the
        /// given context, using the keys currently stored.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._StaffMemberId, typeof(StaffMemberEntity), "TimesheetEntries");
            this.RaiseParentCollectionChanged(context, this._JobId, typeof(JobEntity), "TimesheetEntries");
            this.RaiseParentCollectionChanged(context, this._JobTaskId, typeof(JobTaskEntity), "TimesheetEntries");
            this.RaiseParentCollectionChanged(context, this._WorkTypeId, typeof(WorkTypeEntity), "TimesheetEntries");
            this.RaiseParentCollectionChanged(context, this._InvoiceId, typeof(InvoiceEntity), "TimesheetEntries");
        }
        #endregion

        /// <summary>
        /// While detached or during a copy, the stored start time is taken straight from StartTime
        /// so that NullableStartTime reflects loaded or copied data. The caption is refreshed in
        /// every mode.
        /// </summary>
        private void OnStartTimeChanged()
        {
            if (((this.DomainContext == null)
                || (this.InCopyOperation == true)))
            {
                this._nullableStartTime = this.StartTime;
            }
            this.RaisePropertyChanged("StartTimeAndEndTimeCaption");
            // In duration mode the end is derived from Duration, so no end adjustment happens
            // here.
            if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
            {
                return;
            }

            // With no end time entered yet, only a suggestion is offered, one hour after the
            // start; for example, a start of 09:00 suggests 10:00.
            if (!this.NullableEndTime.HasValue)
            {
                this.SuggestedEndTime = this.StartTime.AddHours(1);
                return;
            }
            // This branch handles the first start change after an end is known. The end is pushed
            // one hour past its current value, and the gap between end and start is then recorded
            // for later moves.
            if (!this._timeDifference.HasValue)
            {
                this.NullableEndTime = this.EndTime.AddHours(1);
                this._timeDifference = this.EndTime - this.StartTime;
                return;
            }
            // Later start changes keep the recorded gap; with a 2-hour gap, moving the start to
            // 13:00 sets the end to 15:00. The NullableEndTime setter returns early without a
            // staff member or during a copy, and in that case only the start moves.
            this.NullableEndTime = this.StartTime.Add(this._timeDifference.Value);
        }

        /// <summary>
        /// Mirrors OnStartTimeChanged for the end. Outside duration mode it records EndTime minus
        /// StartTime as the gap to keep when the start later moves. It also writes the end into the
        /// suggestion cache field directly, which raises no SuggestedEndTime notification.
        /// </summary>
        private void OnEndTimeChanged()
        {
            if (((this.DomainContext == null)
                || (this.InCopyOperation == true)))
            {
                this._nullableEndTime = this.EndTime;
            }
            this.RaisePropertyChanged("StartTimeAndEndTimeCaption");
            if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
            {
                return;
            }
            this._timeDifference = this.EndTime - this.StartTime;
            this._suggestedEndTime = this.EndTime;
        }

        private void OnDurationChanged()
        {
            this.RaisePropertyChanged("DurationCaption");
            this.RaisePropertyChanged("DurationTimeSpan");
            this.RaiseJobTimesheetTotalsChanged();
            this.RaiseJobTaskTimesheetTotalsChanged();
        }

        /// <summary>
        /// InvoicedStatus depends on JobId, so it is refreshed here except while detached or during
        /// a copy.
        /// </summary>
        private void OnJobIdChanged()
        {
            if ((this.DomainContext == null)
                        || (this.InCopyOperation == true))
            {
                return;
            }
            this.RaisePropertyChanged("InvoicedStatus");
        }

        /// <summary>
        /// The invoice link changes InvoicedStatus, and the job and job task are asked to refresh
        /// totals; the hook is skipped while detached or during a copy.
        /// </summary>
        private void OnInvoiceIdChanged()
        {
            if ((this.DomainContext == null)
                        || (this.InCopyOperation == true))
            {
                return;
            }
            this.RaisePropertyChanged("InvoicedStatus");
            this.RaiseJobTimesheetTotalsChanged();
            this.RaiseJobTaskTimesheetTotalsChanged();
        }

        /// <summary>
        /// A job task left without a job is cleared through the JobTask setter, which sets
        /// JobTaskId to null and raises its notifications.
        /// </summary>
        private void OnJobChanged()
        {
            if ((this.DomainContext == null)
                        || (this.InCopyOperation == true))
            {
                return;
            }
            if (this.Job == null && this.JobTask != null)
            {
                this.JobTask = null;
            }
        }

        /// <summary>
        /// Changing the work type can change the fallback unit cost, so the cost is recalculated
        /// before the totals are refreshed.
        /// </summary>
        private void OnWorkTypeChanged()
        {
            this.RecalculateStaffMemberUnitCost();
            this.RaiseJobTimesheetTotalsChanged();
            this.RaiseJobTaskTimesheetTotalsChanged();
        }

        /// <summary>
        /// When the member's Type is StaffMemberType.StaffMember, the entry takes over that
        /// member's work type. If this changes the key, OnWorkTypeChanged already recalculates cost
        /// and totals. The block below repeats both so they also run when the work type stays the
        /// same or the member is of another type. Clearing the staff member recalculates nothing.
        /// </summary>
        private void OnStaffMemberChanged()
        {
            if (this.StaffMember != null && this.StaffMember.Type == StaffMemberType.StaffMember)
            {
                this.WorkType = this.StaffMember.WorkType;
            }
            if (this.StaffMember != null)
            {
                this.RecalculateStaffMemberUnitCost();
                this.RaiseJobTimesheetTotalsChanged();
                this.RaiseJobTaskTimesheetTotalsChanged();
            }
        }

        /// <summary>
        /// The Id is assigned before the entry can be attached to a DomainContext, while the key
        /// setter still allows changes. CreatedBy and CreatedOn are read from AppContext.Current,
        /// so it and its StaffMember must be set before an entry is constructed.
        /// </summary>
        public TimesheetEntryEntity()
        {
            this.Id = Guid.NewGuid();
            this.CreatedBy = AppContext.Current.StaffMember.FullName;
            this.CreatedOn = AppContext.Current.GetNow();
        }

        /// <summary>
        /// Returns the date part of StartTime, and reads DateTime.MinValue, the non-nullable
        /// default, as no date entered.
        /// </summary>
        public DateTime? NullableDate
        {
            get
            {
                if (this.StartTime == DateTime.MinValue)
                {
                    return null;
                }
                return this.StartTime.Date;
            }
            set
            {
                // In duration mode the start becomes midnight of the date and the end is rebuilt
                // from Duration. A null date stores MinValue, which the getter reads back as null,
                // so the rebuild then does nothing.
                if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
                {
                    this.StartTime = value.HasValue ? value.Value.Date : DateTime.MinValue;
                    this.UpdateStartAndEndFromDuration();
                }
                else
                {
                    // In start/end mode the new date is combined with the stored times; for
                    // example, NullableStartTime 09:15 and NullableEndTime 17:00 give those times
                    // on the new date, and a missing time gives midnight. The start is set first,
                    // and its hook may move NullableEndTime, so the end is combined from the value
                    // as it stands afterwards.
                    this.StartTime = this.CombineDateAndTime(value, this.NullableStartTime);
                    this.EndTime = this.CombineDateAndTime(value, this.NullableEndTime);
                }
                this.RaisePropertyChanged("NullableDate");
            }
        }

        /// <summary>
        /// Ignored during a copy and when unchanged. Otherwise the setter stores the time and
        /// rebuilds StartTime from NullableDate plus this time, which runs OnStartTimeChanged and
        /// may move the end. It then recomputes Duration. With no date yet, the date used is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? NullableStartTime
        {
            get { return this._nullableStartTime; }
            set
            {
                if (this.InCopyOperation)
                {
                    return;
                }
                if (value == this._nullableStartTime)
                {
                    return;
                }
                this._nullableStartTime = value;
                this.StartTime = this.CombineDateAndTime(this.NullableDate, value);
                this.UpdateDurationFromStartAndEnd();
                this.RaisePropertyChanged("NullableStartTime");
            }
        }

        /// <summary>
        /// Unlike the start, the end is ignored until a StaffMember is set, as well as during a
        /// copy and when unchanged. Setting EndTime runs OnEndTimeChanged, which records the new
        /// start-to-end gap before Duration is recomputed.
        /// </summary>
        public DateTime? NullableEndTime
        {
            get { return this._nullableEndTime; }
            set
            {
                if (this.InCopyOperation)
                {
                    return;
                }
                if (this.StaffMember == null)
                {
                    return;
                }

                if (value == this._nullableEndTime)
                {
                    return;
                }

                this._nullableEndTime = value;
                this.EndTime = this.CombineDateAndTime(this.NullableDate, value);
                this.UpdateDurationFromStartAndEnd();
                this.RaisePropertyChanged("NullableEndTime");
            }
        }

        /// <summary>
        /// Exposes the hours held in Duration as a TimeSpan, with zero shown as null; for example,
        /// 1.75 becomes 1:45. The setter is ignored without a staff member, stores 0 for null, and
        /// then rebuilds start and end from the date and the new duration.
        /// </summary>
        public TimeSpan? DurationTimeSpan
        {
            get
            {
                if (this.Duration == 0)
                {
                    return null;
                }
                return TimeSpan.FromHours(Convert.ToDouble(this.Duration));
            }
            set
            {
                if (value == this.DurationTimeSpan)
                {
                    return;
                }
                if (this.StaffMember == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Duration = 0;
                }
                else
                {
                    this.Duration = value.Value.TotalHours;
                }
                this.UpdateStartAndEndFromDuration();
                this.RaisePropertyChanged("DurationTimeSpan");
            }
        }



        /// <summary>
        /// Text form of Duration produced by DurationHelper; OnDurationChanged raises its change
        /// notification.
        /// </summary>
        public string DurationCaption
        {
            get
            {
                return DurationHelper.TotalHoursToHoursAndMinutesText(this.Duration);
            }
        }



        /// <summary>
        /// Derived only from the two keys. No job means NonBillable whatever InvoiceId holds, a job
        /// without an invoice means NotInvoiced, and a job with an invoice means Invoiced.
        /// </summary>
        public InvoicedStatus InvoicedStatus
        {
            get
            {
                if (this.JobId == null)
                {
                    return InvoicedStatus.NonBillable;
                }
                if (this.InvoiceId == null)
                {
                    return InvoicedStatus.NotInvoiced;
                }
                return InvoicedStatus.Invoiced;
            }
        }

        /// <summary>
        /// Formats the start and end times joined by a dash; both time hooks raise its change
        /// notification.
        /// </summary>
        public string StartTimeAndEndTimeCaption
        {
            get
            {
                return DateTimeHelper.FormatTime(this.StartTime) + " - " + DateTimeHelper.FormatTime(this.EndTime);
            }
        }

        /// <summary>
        /// Lazily fills the cache with one hour after the working-day start on StartTime's date;
        /// with WorkingDayStart 8 the suggestion is 09:00 of that date. The cached value is then
        /// returned even if StartTime moves, until a time hook or the setter replaces it.
        /// </summary>
        public DateTime SuggestedEndTime
        {
            get
            {
                if (this._suggestedEndTime == null)
                {
                    var workingDayStart = TimeSpan.FromHours(Convert.ToDouble(AppContext.Current.SystemOptions.WorkingDayStart));
                    var dateTime = this.StartTime.Date.Add(workingDayStart);
                    this._suggestedEndTime = dateTime.AddHours(1);
                }
                return this._suggestedEndTime.Value;
            }
            set
            {
                this.SetProperty(ref this._suggestedEndTime, value, "SuggestedEndTime");
            }
        }

        /// <summary>
        /// The date is applied first, so the start and end setters combine their times with the new
        /// date. The final recompute covers cases where a time setter returned early, for example
        /// because the time was unchanged.
        /// </summary>
        public void SetStartAndEnd(DateTime startTime, DateTime endTime)
        {
            this.NullableDate = startTime.Date;
            this.NullableStartTime = startTime;
            this.NullableEndTime = endTime;
            this.UpdateDurationFromStartAndEnd();
        }

        /// <summary>
        /// Sets the date, then Duration in hours, then rebuilds start and end from both; a 7.5-hour
        /// span gives a start at midnight and an end at 07:30 of that date. In duration mode the
        /// date setter has already rebuilt from the old Duration, and the last call applies the new
        /// one.
        /// </summary>
        public void SetDurationFromDateAndTimeSpan(DateTime date, TimeSpan duration)
        {
            this.NullableDate = date.Date;
            this.Duration = duration.TotalHours;
            this.UpdateStartAndEndFromDuration();
        }

        /// <summary>
        /// Takes the calendar day from date and the hour, minute and second from time, dropping
        /// fractions of a second; a time of 14:30:45.5 gives 14:30:45 on that date. A missing date
        /// becomes DateTime.MinValue, and a missing time gives midnight of the date.
        /// </summary>
        private DateTime CombineDateAndTime(DateTime? date, DateTime? time)
        {
            if (!date.HasValue)
            {
                date = DateTime.MinValue;
            }
            if (!time.HasValue)
            {
                return date.Value.Date;
            }
            return new DateTime(date.Value.Year, date.Value.Month, date.Value.Day, time.Value.Hour, time.Value.Minute, time.Value.Second);
        }

        /// <summary>
        /// Needs a date and both times, and otherwise leaves Duration as it is. The result is end
        /// minus start in hours: 09:00 to 10:30 gives 1.5, and an end before the start gives a
        /// negative value.
        /// </summary>
        private void UpdateDurationFromStartAndEnd()
        {
            if ((!this.NullableDate.HasValue
                || !this.NullableStartTime.HasValue)
                || !this.NullableEndTime.HasValue)
            {
                return;
            }
            var duration = this.EndTime.Subtract(this.StartTime);
            var hours = duration.TotalHours;
            this.Duration = hours;
        }

        /// <summary>
        /// Duration mode keeps no time of day. The start is midnight of the date and the end is
        /// midnight plus Duration hours, so 2.25 gives 02:15. Without a date nothing changes.
        /// </summary>
        private void UpdateStartAndEndFromDuration()
        {
            if (!this.NullableDate.HasValue)
            {
                return;
            }
            this.StartTime = this.NullableDate.Value.Date;
            this.EndTime = this.NullableDate.Value.Date.AddHours(Convert.ToDouble(this.Duration));
        }


        /// <summary>
        /// After a revert the linked job and job task are asked to refresh their totals, since the
        /// hours, cost or links may have returned to earlier values.
        /// </summary>
        protected override void OnReverted(DomainContext context)
        {
            this.RaiseJobTimesheetTotalsChanged();
            this.RaiseJobTaskTimesheetTotalsChanged();
        }


        /// <summary>
        /// Read through the Metadata attribute on the entity; marks StaffMember and WorkType as
        /// required and takes their descriptions from AppStrings.
        /// </summary>
        public class TimesheetEntryEntityMetadata
        {
            [ValueRequired]
            [Description(typeof(AppStrings), "StaffMember")]
            public JobStaffMemberEntity StaffMember { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), "WorkType")]
            public WorkTypeEntity WorkType { get; set; }
        }

        /// <summary>
        /// Uses the staff member's own UnitCost when it has a value other than zero, otherwise the
        /// work type's UnitCost, otherwise 0. For example, a member with a null or zero cost on a
        /// work type costing 50 gives 50.
        /// </summary>
        private void RecalculateStaffMemberUnitCost()
        {
            this.StaffMemberUnitCost = this.StaffMember?.UnitCost == null || this.StaffMember.UnitCost == default(decimal) ? this.WorkType?.UnitCost ?? 0 : this.StaffMember.UnitCost.Value;
        }

        /// <summary>
        /// The null-conditional call does nothing when no job resolves, as for a detached entry or
        /// an entry without a JobId.
        /// </summary>
        private void RaiseJobTimesheetTotalsChanged()
        {
            this.Job?.RaiseTimesheetTotalsChanged();
        }

        /// <summary>
        /// Same as for the job: nothing is raised unless a job task resolves through the
        /// DomainContext.
        /// </summary>
        private void RaiseJobTaskTimesheetTotalsChanged()
        {
            this.JobTask?.RaiseTimesheetTotalsChanged();
        }
    }

    /// <summary>
    /// Pairs the current and original state of one timesheet entry for IEntityChangeSet. The
    /// explicit interface members cast to TimesheetEntryEntity, so assigning another entity type
    /// through the interface throws InvalidCastException.
    /// </summary>
    public class TimesheetEntryEntityChangeSet : IEntityChangeSet
    {

        #region IEntityChangeSet Members

        public TimesheetEntryEntity CurrentEntity { get; set; }

        public TimesheetEntryEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {

            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (TimesheetEntryEntity)value;
            }
        }

        Entity IEntityChangeSet.OriginalEntity
        {

            get
            {
                return this.OriginalEntity;
            }
            set
            {
                this.OriginalEntity = (TimesheetEntryEntity)value;
            }
        }
        #endregion
    }
}
