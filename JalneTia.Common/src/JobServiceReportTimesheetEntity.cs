/*
 * Models one timesheet row on a service report as a change-tracked entity: each data property
 * raises changing and changed notifications only when its value actually differs, and several
 * setters then run hooks that keep derived display values in step. The parent report is stored as
 * ReportId and resolved on demand through the DomainContext. StartTime, EndTime and Date are
 * coupled: setting either time copies it into Date, and any Date change moves both times onto
 * Date's day with seconds dropped, so one assignment can cascade through all three setters until
 * values stop changing.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Represents a timesheet entry in a service report
    /// </summary>
    [Metadata(typeof(JobServiceReportTimesheetEntity.JobServiceReportTimesheetEntityMetadata))]
    public class JobServiceReportTimesheetEntity : Entity, ISortableListItem, IJobServiceReportItem
    {
        /// <summary>
        /// Validation and display metadata linked by the class-level Metadata attribute; it marks
        /// Date, StartTime and EndTime with ValueRequired and gives each a localized description.
        /// </summary>
        public class JobServiceReportTimesheetEntityMetadata
        {
            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.Date))]
            public string Date { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.StartTime))]
            public string StartTime { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.EndTime))]
            public string EndTime { get; set; }
        }

        #region Data Properties

        private global::System.Guid _id;
        private global::System.Guid _reportId;
        private string _referenceId;
        private string _staffMemberName;
        private global::System.Nullable<System.DateTime> _date;
        private global::System.Nullable<System.DateTime> _startTime;
        private global::System.Nullable<System.DateTime> _endTime;
        private string _notes;
        private int _sortOrder;

        /// <summary>
        /// Gets the unique key to identify an instance of this type.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }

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
                if (_id != value)
                {
                    // The key is fixed once the entity belongs to a DomainContext; changing Id
                    // then throws, while assigning the same value is ignored.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public Guid ReportId
        {
            get
            {
                return _reportId;
            }
            set
            {
                if (_reportId != value)
                {
                    // Both the old and new parent reports are looked up before the field changes,
                    // so each can raise a JobServiceReportTimesheets notification and refresh its
                    // child list; either may be null when there is no context or no matching
                    // report.
                    var coreEntity = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), _reportId);
                    var newCoreEntity = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), value);
                    this.RaisePropertyChanging("ReportId");
                    this.RaisePropertyChanging("Report");
                    coreEntity?.RaisePropertyChanging("JobServiceReportTimesheets");
                    newCoreEntity?.RaisePropertyChanging("JobServiceReportTimesheets");
                    this._reportId = value;
                    this.RaisePropertyChanged("ReportId");
                    this.RaisePropertyChanged("Report");
                    coreEntity?.RaisePropertyChanged("JobServiceReportTimesheets");
                    newCoreEntity?.RaisePropertyChanged("JobServiceReportTimesheets");
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public string ReferenceId
        {
            get
            {
                return _referenceId;
            }
            set
            {
                if (_referenceId != value)
                {
                    this.RaisePropertyChanging("ReferenceId");
                    this._referenceId = value;
                    this.RaisePropertyChanged("ReferenceId");
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public string StaffMemberName
        {
            get
            {
                return this._staffMemberName;
            }
            set
            {
                if (this._staffMemberName != value)
                {
                    this.RaisePropertyChanging("StaffMemberName");
                    this._staffMemberName = value;
                    this.RaisePropertyChanged("StaffMemberName");
                    this.OnStaffMemberNameChanged();
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public DateTime? Date
        {
            get
            {
                return _date;
            }
            set
            {
                var originalValue = this._date;
                if (originalValue != value)
                {
                    this.RaisePropertyChanging("Date");
                    this._date = value;
                    this.RaisePropertyChanged("Date");
                    this.OnDateChanged();
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public DateTime? StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                var originalValue = this._startTime;
                if (originalValue != value)
                {
                    this.RaisePropertyChanging("StartTime");
                    this._startTime = value;
                    this.RaisePropertyChanged("StartTime");
                    this.OnStartTimeChanged();
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public DateTime? EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                var originalValue = this._endTime;
                if (originalValue != value)
                {
                    this.RaisePropertyChanging("EndTime");
                    this._endTime = value;
                    this.RaisePropertyChanged("EndTime");
                    this.OnEndTimeChanged();
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                if (_notes != value)
                {
                    this.RaisePropertyChanging("Notes");
                    this._notes = value;
                    this.RaisePropertyChanged("Notes");
                    this.OnNotesChanged();
                }
            }
        }

        [DataMember]
        [JsonProperty]
        public int SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                if (_sortOrder != value)
                {
                    this.RaisePropertyChanging("SortOrder");
                    this._sortOrder = value;
                    this.RaisePropertyChanged("SortOrder");
                }
            }
        }

        #endregion Data Properties

        #region Navigation Properties

        /// <summary>
        /// JobServiceReportEntity parents JobServiceReportTimesheet via this relationship.
        /// Gets or sets the JobServiceReportEntity associated with this instance.
        /// </summary>
        public JobServiceReportEntity Report
        {
            get
            {
                // Returns null without a context or while ReportId is the empty Guid; otherwise
                // the report is fetched from the context on every read rather than cached.
                if (this.DomainContext == null || this.ReportId == default(System.Guid))
                {
                    return null;
                }
                return
                    this.DomainContext.FindEntityByEntityKey<JobServiceReportEntity>(
                        new EntityKey(typeof(JobServiceReportEntity), this.ReportId));
            }
            set
            {
                if (this.Report != value)
                {
                    if (value != null)
                    {
                        // Linking is only allowed between entities sharing one DomainContext, so a
                        // report from another context or a detached one throws; the link itself is
                        // stored as the report's key in ReportId.
                        if (value.DomainContext == null || this.DomainContext == null
                                                        || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.ReportId = (Guid) value.Key;
                    }
                    else
                    {
                        this.ReportId = default(Guid);
                    }
                    // The ReportId setter has already announced Report, so listeners receive
                    // Report changed twice on this path.
                    this.RaisePropertyChanged("Report");
                }
            }
        }

        #endregion Navigation Properties

        #region Custom Business Logic

        /// <summary>
        /// Title and TitleVisible are computed from StaffMemberName, so they are re-announced here
        /// for bindings.
        /// </summary>
        private void OnStaffMemberNameChanged()
        {
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(TitleVisible));
        }

        private void OnDateChanged()
        {
            RefreshDate();
        }

        private void OnStartTimeChanged()
        {
            // Copying the full start timestamp into Date triggers RefreshDate, which rebuilds both
            // times on that day with zero seconds. For example a start of 09:30:45 becomes
            // 09:30:00, the nested setter runs this hook again, Date becomes 09:30:00 and the
            // cascade stops because nothing differs. Clearing StartTime sets Date to null, which
            // RefreshDate replaces with the current time, moving EndTime onto today.
            Date = StartTime;
            RefreshSubtitle();
        }

        private void OnEndTimeChanged()
        {
            // The end time drives Date the same way, so setting an end on a different day moves
            // the start onto that day too: a 09:00 start followed by a 17:00 end on the next day
            // leaves both times on the next day.
            Date = EndTime;
            RefreshSubtitle();
        }

        private void OnNotesChanged()
        {
            RaisePropertyChanged(nameof(Detail));
            RaisePropertyChanged(nameof(DetailVisible));
        }

        #endregion

        #region ISortableListItem Implementation

        /// <summary>
        /// Sortable lists see the string form of the Id Guid.
        /// </summary>
        string ISortableListItem.Key => Key?.ToString();

        #endregion ISortableListItem Implementation

        #region IJobServiceReportItem Implementation

        public string Title => StaffMemberName;

        public string Subtitle
        {
            get
            {
                // Missing times show as --:-- placeholders, so an entry with only a 09:30 start
                // reads "09:30 - --:--"; times use the 24-hour HH:mm format.
                var start = "--:--";
                var end = "--:--";

                if (StartTime.HasValue)
                    start = StartTime.Value.ToString("HH:mm");
                if (EndTime.HasValue)
                    end = EndTime.Value.ToString("HH:mm");

                return start + " - " + end;
            }
        }

        public string Detail => Notes;

        public bool TitleVisible => !String.IsNullOrEmpty(Title);

        /// <summary>
        /// Subtitle always contains " - ", so this is always true.
        /// </summary>
        public bool SubtitleVisible => !String.IsNullOrEmpty(Subtitle);

        public bool DetailVisible => !String.IsNullOrEmpty(Detail);

        #endregion

        #region UI Data Properties

        private bool _editMode;

        /// <summary>
        /// UI-only state with no DataMember or JsonProperty attribute; unlike the data properties
        /// it raises only PropertyChanged, not PropertyChanging.
        /// </summary>
        public bool EditMode
        {
            get => _editMode;
            set
            {
                if (_editMode != value)
                {
                    _editMode = value;
                    RaisePropertyChanged(nameof(EditMode));
                }
            }
        }

        #endregion

        #region Derived Properties

        //Used in the views to determine if the delete button should be enabled or not
        public bool CanDelete => this.EntityState != EntityState.Added && this.Report?.CanUpdate == true;

        #endregion

        #region Business Logic

        /// <summary>
        /// Normalises StartTime and EndTime onto Date's calendar day, keeping each time's hour and
        /// minute and dropping seconds and smaller parts; each rewrite goes through the property
        /// setter, so a changed time re-enters OnStartTimeChanged or OnEndTimeChanged.
        /// </summary>
        private void RefreshDate()
        {
            // If null, update date to today
            if (!Date.HasValue)
            {
                // A cleared Date is immediately replaced with the current local time, so past this
                // point Date is never null; the assignment re-enters this method once before the
                // outer call continues.
                Date = DateTime.Now;
            }

            var date = Date.Value;

            // Update start time
            if (StartTime.HasValue)
                StartTime = new DateTime(date.Year, date.Month, date.Day, StartTime.Value.Hour, StartTime.Value.Minute, 0);

            // Update end time
            if (EndTime.HasValue)
                EndTime = new DateTime(date.Year, date.Month, date.Day, EndTime.Value.Hour, EndTime.Value.Minute, 0);

            RefreshSubtitle();
        }

        private void RefreshSubtitle()
        {
            RaisePropertyChanged(nameof(Subtitle));
            RaisePropertyChanged(nameof(SubtitleVisible));
        }

        #endregion
    }
}
