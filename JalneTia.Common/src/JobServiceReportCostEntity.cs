/*
 * Tracks one cost line on a job service report as an entity attached to a DomainContext. It raises
 * PropertyChanging and PropertyChanged around each real change to a serialized property. The line
 * links to its report only through ReportId, and Report looks that id up in the same context on
 * every read. Setting Description or Quantity also raises changes for the Title and Subtitle
 * members shown when the line appears in a sortable list. JobServiceReportCostEntityChangeSet
 * pairs a current and an original copy of the entity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Globalization;

namespace JalneTia
{
    [Metadata(typeof(JobServiceReportCostEntityMetadata))]
    public class JobServiceReportCostEntity : Entity, ISortableListItem, IJobServiceReportItem
    {
        #region Primitive Properties

        /// <summary>
        /// The entity key is the Id Guid, boxed as an object.
        /// </summary>
        public override object Key
        {
            get { return Id; }
        }

        private Guid _id;
        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                // Once the entity is attached to a DomainContext, its key is fixed and changing it
                // throws. Setting the same value still returns early above.
                if (DomainContext != null)
                {
                    throw new Exception(KeyPropertyChangeError);
                }

                RaisePropertyChanging("Id");
                _id = value;
                RaisePropertyChanged("Id");
            }
        }

        private Guid _reportId;
        [JsonProperty]
        [DataMember]
        public Guid ReportId
        {
            get { return _reportId; }
            set
            {
                if (_reportId == value)
                {
                    return;
                }

                // Both reports are looked up before _reportId is overwritten, because the old one
                // can't be found afterwards. With no DomainContext, both are null and only this
                // entity's events fire.
                var currentJobServiceReport = DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), _reportId);
                var otherJobServiceReport = DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), value);
                RaisePropertyChanging("ReportId");
                RaisePropertyChanging("Report");
                // The report losing this cost and the report gaining it are both told that their
                // JobServiceReportCosts collection is changing. The assignment is bracketed by
                // Changing before it and Changed after it.
                currentJobServiceReport?.RaisePropertyChanging("JobServiceReportCosts");
                otherJobServiceReport?.RaisePropertyChanging("JobServiceReportCosts");
                _reportId = value;
                RaisePropertyChanged("ReportId");
                RaisePropertyChanged("Report");
                currentJobServiceReport?.RaisePropertyChanged("JobServiceReportCosts");
                otherJobServiceReport?.RaisePropertyChanged("JobServiceReportCosts");
            }
        }

        private string _referenceId;
        [JsonProperty]
        [DataMember]
        public string ReferenceId
        {
            get { return _referenceId; }
            set
            {
                if (_referenceId == value)
                {
                    return;
                }

                RaisePropertyChanging("ReferenceId");
                _referenceId = value;
                RaisePropertyChanged("ReferenceId");
            }
        }

        private int? _costType;
        [JsonProperty]
        [DataMember]
        public int? CostType
        {
            get { return _costType; }
            set
            {
                if (_costType == value)
                {
                    return;
                }

                RaisePropertyChanging("CostType");
                _costType = value;
                RaisePropertyChanged("CostType");
            }
        }

        private string _description;
        [JsonProperty]
        [DataMember]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                {
                    return;
                }

                RaisePropertyChanging("Description");
                _description = value;
                RaisePropertyChanged("Description");
                // Title is taken from Description, so the derived members are refreshed after the
                // base change events.
                OnDescriptionChanged();
            }
        }

        private decimal? _quantity;
        [JsonProperty]
        [DataMember]
        public decimal? Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity == value)
                {
                    return;
                }

                RaisePropertyChanging("Quantity");
                _quantity = value;
                RaisePropertyChanged("Quantity");
                OnQuantityChanged();
            }
        }

        private int _sortOrder;
        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder == value)
                {
                    return;
                }

                RaisePropertyChanging("SortOrder");
                _sortOrder = value;
                RaisePropertyChanged("SortOrder");
            }         
        }
        #endregion

        #region Navigation Properties

        public JobServiceReportEntity Report
        {
            get
            {
                // Returns null while the entity is detached or ReportId is the empty Guid.
                // Otherwise it looks the report up afresh each time, so it follows later ReportId
                // changes.
                if (DomainContext == null || ReportId == default(Guid))
                {
                    return null;
                }

                return DomainContext.FindEntityByEntityKey<JobServiceReportEntity>(new EntityKey(typeof(JobServiceReportEntity), ReportId));
            }
            set
            {
                if (Report == value)
                {
                    return;
                }

                if (value != null)
                {
                    // A report can be linked only when it and this entity are attached to the same
                    // DomainContext. The link itself is stored as the report's key in ReportId.
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    ReportId = (Guid)value.Key;
                }
                else
                {
                    // Clearing the report stores the empty Guid, which the getter treats as no
                    // report.
                    ReportId = default(Guid);
                }
                RaisePropertyChanged("Report");
            }
        }
        #endregion

        #region Custom Logic

        private void OnDescriptionChanged()
        {
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(TitleVisible));
        }

        private void OnQuantityChanged()
        {
            RaisePropertyChanged(nameof(Subtitle));
            RaisePropertyChanged(nameof(SubtitleVisible));
        }

        /// <summary>
        /// The list-item key is the Id in string form.
        /// </summary>
        string ISortableListItem.Key => Key?.ToString();
        
        public string Title => Description;

        /// <summary>
        /// Uses two decimals with invariant formatting, so 2.5 shows as "2.50" and a null quantity
        /// as "0.00". The result is never empty, so SubtitleVisible is always true.
        /// </summary>
        public string Subtitle => string.Format(CultureInfo.InvariantCulture, "{0:0.00}", Quantity ?? 0);

        public string Detail { get; }

        public bool TitleVisible => !string.IsNullOrEmpty(Title);
        public bool SubtitleVisible => !string.IsNullOrEmpty(Subtitle);
        public bool DetailVisible => !string.IsNullOrEmpty(Detail);

        /// <summary>
        /// EditMode is UI state only: it has no JsonProperty or DataMember and raises no
        /// PropertyChanging.
        /// </summary>
        private bool _editMode;
        public bool EditMode
        {
            get => _editMode;
            set
            {
                if (_editMode == value)
                {
                    return;
                }

                _editMode = value;
                RaisePropertyChanged(nameof(EditMode));
            }
        }

        /// <summary>
        /// Lines still in the Added state can't be deleted. Other lines follow the report's
        /// CanUpdate, which needs Report to resolve in this entity's context.
        /// </summary>
        public bool CanDelete => EntityState != EntityState.Added && Report.CanUpdate;

        #endregion

        #region Metadata

        public class JobServiceReportCostEntityMetadata 
        { 
            /// <summary>
            /// Description is the only required field declared for this entity.
            /// </summary>
            [ValueRequired]
            [Description(typeof(AppStrings), "Description")]
            public string Description { get; set; }
        }

        #endregion
    }
    
    /// <summary>
    /// A typed holder for the current and original versions of one cost entity. The interface
    /// members cast, so assigning any other Entity type throws InvalidCastException.
    /// </summary>
    public class JobServiceReportCostEntityChangeSet : IEntityChangeSet
    {
        public JobServiceReportCostEntity CurrentEntity { get; set; }
        public JobServiceReportCostEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return CurrentEntity; }
            set { CurrentEntity = (JobServiceReportCostEntity)value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return OriginalEntity; }
            set { OriginalEntity = (JobServiceReportCostEntity)value; }
        }
    }
}
