/*
 * Defines a task that belongs to a job template. It holds the task's name, description, estimated
 * cost, sort order, creation stamp, due-date field and parent template id. Each setter skips equal
 * values and wraps the store between RaisePropertyChanging and RaisePropertyChanged. Products,
 * misc costs and staff links are not stored on the task: they are queried from the DomainContext
 * entity sets by matching JobTemplateTaskId, and the cost and profit totals are summed from those
 * queries on every read. Because those totals have no backing field, the class re-raises their
 * notifications when the estimate changes, when a child collection change reaches
 * OnRaisePropertyChanged, and on load. A change-set class pairs a current and an original task for
 * the IEntityChangeSet interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    [Metadata(typeof(JobTemplateTaskMetadata))]
    [CustomValidator(typeof(JobTemplateTaskEntityValidator), "Validate")]
    public class JobTemplateTaskEntity : Entity
    {
        /// <summary>
        /// Primary key returned by Key. The Id setter only lets it change while the entity has no
        /// DomainContext.
        /// </summary>
        private Guid _id;
        private string _displayName;
        private string _description;
        /// <summary>
        /// Null means no estimate, and EstimatedCostRemaining then reports 0.
        /// </summary>
        private decimal? _estimatedCost;
        private int _sortOrder;
        private DateTime _createdOn;
        private string _createdBy;
        /// <summary>
        /// Foreign key to the parent JobTemplateEntity. Guid.Empty makes JobTemplate return null
        /// without a lookup.
        /// </summary>
        private Guid _jobTemplateId;
        private int? _dueDateDays;

        /// <summary>
        /// Returns _id boxed as object. The child collection getters below unbox it back to Guid or
        /// Guid? to filter their sets.
        /// </summary>
        public override object Key
        {
            get
            {
                return _id;
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Assigning the current value returns before any notification, so re-setting a
                // property raises no events.
                if (_id == value)
                {
                    return;
                }
                // The key can only change while detached. An attached entity throws with
                // Entity.KeyPropertyChangeError and keeps its old value.
                if (DomainContext != null)
                {
                    throw new Exception(Entity.KeyPropertyChangeError);
                }
                // Changing is raised before the store and Changed after, so listeners see the old
                // value first and then the new one.
                RaisePropertyChanging("Id");
                _id = value;
                RaisePropertyChanged("Id");
            }
        }

        [JsonProperty]
        [DataMember]
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                if (_displayName == value)
                {
                    return;
                }
                RaisePropertyChanging("DisplayName");
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        [JsonProperty]
        [DataMember]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description == value)
                {
                    return;
                }
                RaisePropertyChanging("Description");
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal? EstimatedCost
        {
            get
            {
                return _estimatedCost;
            }
            set
            {
                if (_estimatedCost == value)
                {
                    return;
                }
                RaisePropertyChanging("EstimatedCost");
                _estimatedCost = value;
                RaisePropertyChanged("EstimatedCost");
                // Runs after the Changed event so the dependent EstimatedCostRemaining is
                // re-announced once the new estimate is stored.
                OnEstimatedCostChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get
            {
                return _sortOrder;
            }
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

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get
            {
                return _createdOn;
            }
            set
            {
                if (_createdOn == value)
                {
                    return;
                }
                RaisePropertyChanging("CreatedOn");
                _createdOn = value;
                RaisePropertyChanged("CreatedOn");
            }
        }

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                if (_createdBy == value)
                {
                    return;
                }
                RaisePropertyChanging("CreatedBy");
                _createdBy = value;
                RaisePropertyChanged("CreatedBy");
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid JobTemplateId
        {
            get
            {
                return _jobTemplateId;
            }
            set
            {
                if (_jobTemplateId == value)
                {
                    return;
                }
                // Both parents are looked up before the key changes, because afterwards the old id
                // is gone. With no DomainContext both are null and only this entity's own events
                // fire.
                Entity oldParent = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), _jobTemplateId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), value);
                // Changing is raised on this entity and on both parents' JobTemplateTasks, then
                // Changed in the same order after the store. Example: moving a task from template
                // A to B refreshes both A's and B's task lists.
                RaisePropertyChanging("JobTemplateId");
                RaisePropertyChanging("JobTemplate");
                oldParent?.RaisePropertyChanging("JobTemplateTasks");
                newParent?.RaisePropertyChanging("JobTemplateTasks");
                _jobTemplateId = value;
                RaisePropertyChanged("JobTemplateId");
                RaisePropertyChanged("JobTemplate");
                oldParent?.RaisePropertyChanged("JobTemplateTasks");
                newParent?.RaisePropertyChanged("JobTemplateTasks");
            }
        }

        [JsonProperty]
        [DataMember]
        public int? DueDateDays
        {
            get
            {
                return _dueDateDays;
            }
            set
            {
                if (_dueDateDays == value)
                {
                    return;
                }
                RaisePropertyChanging("DueDateDays");
                _dueDateDays = value;
                RaisePropertyChanged("DueDateDays");
            }
        }

        public JobTemplateEntity JobTemplate
        {
            get
            {
                // With no context or an empty id there is nothing to resolve, so null is returned
                // instead of querying.
                if (DomainContext == null || JobTemplateId == Guid.Empty)
                {
                    return null;
                }
                return DomainContext.FindEntityByEntityKey<JobTemplateEntity>(new EntityKey(typeof(JobTemplateEntity), JobTemplateId));
            }
            set
            {
                // Compares against the currently resolved parent. Assigning that same instance, or
                // null when nothing resolves, does nothing.
                if (ReferenceEquals(JobTemplate, value))
                {
                    return;
                }
                if (value != null)
                {
                    // Only the key is stored and it is resolved through this entity's context, so
                    // both entities must share the same DomainContext instance.
                    if (value.DomainContext == null || DomainContext == null || !ReferenceEquals(value.DomainContext, DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }
                    // Going through JobTemplateId makes that setter raise the parent collection
                    // notifications. The JobTemplate Changed event below is then raised a second
                    // time.
                    JobTemplateId = (Guid)value.Key;
                }
                else
                {
                    // Null clears the link by storing Guid.Empty.
                    JobTemplateId = Guid.Empty;
                }
                RaisePropertyChanged("JobTemplate");
            }
        }

        public IEnumerable<JobTemplateMiscCostEntity> JobTemplateMiscCosts
        {
            get
            {
                // The key is unboxed as Guid? and compared to each child's JobTemplateTaskId.
                // ToList snapshots the matches into a new list. DomainContext is dereferenced
                // without a check, so it must be set.
                Guid? key = (Guid?)Key;
                return DomainContext.GetEntitySet<JobTemplateMiscCostEntity>()
                    .Where(miscCost => miscCost.JobTemplateTaskId == key)
                    .ToList();
            }
        }

        public IEnumerable<JobTemplateProductEntity> JobTemplateProducts
        {
            get
            {
                Guid? key = (Guid?)Key;
                return DomainContext.GetEntitySet<JobTemplateProductEntity>()
                    .Where(product => product.JobTemplateTaskId == key)
                    .ToList();
            }
        }

        public IEnumerable<JobTemplateTaskStaffMemberEntity> JobTemplateTaskStaffMembers
        {
            get
            {
                // Unboxed as a plain Guid. StaffCaption, which reads this, checks DomainContext
                // before calling it.
                Guid key = (Guid)Key;
                return DomainContext.GetEntitySet<JobTemplateTaskStaffMemberEntity>()
                    .Where(staffMember => staffMember.JobTemplateTaskId == key)
                    .ToList();
            }
        }

        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Has the base class notify the parent template's JobTemplateTasks collection, using
            // the stored parent id.
            RaiseParentCollectionChanged(context, _jobTemplateId, typeof(JobTemplateEntity), "JobTemplateTasks");
        }

        private void OnEstimatedCostChanged()
        {
            RaisePropertyChanged("ActualCost");
            RaisePropertyChanged("EstimatedCostRemaining");
        }

        /// <summary>
        /// Gets the actual cost.
        /// </summary>
        /// <value>
        /// The actual cost.
        /// </value>
        public decimal ActualCost
        {
            // Only material costs count toward the actual cost. The value is summed fresh from the
            // child sets on every read.
            get { return MaterialsTotalCost; }
        }

        /// <summary>
        /// Gets the estimated cost remaining.
        /// </summary>
        /// <value>
        /// The estimated cost remaining.
        /// </value>
        public decimal EstimatedCostRemaining
        {
            get
            {
                // Example: an estimate of 500 and an actual cost of 320 give 180. An estimate of
                // 100 against 150 gives -50. No estimate gives 0.
                decimal estimatedCostRemaining = 0;
                if (EstimatedCost.HasValue)
                {
                    estimatedCostRemaining = EstimatedCost.Value - ActualCost;
                }

                return estimatedCostRemaining;
            }
        }

        /// <summary>
        /// Gets the gross profit.
        /// </summary>
        /// <value>
        /// The gross profit.
        /// </value>
        public decimal GrossProfit
        {
            // Same value as MaterialsGrossProfit, recomputed from the child sets on each read.
            get { return MaterialsGrossProfit; }
        }

        /// <summary>
        /// Gets the staff caption.
        /// </summary>
        /// <value>
        /// The staff caption.
        /// </value>
        public string StaffCaption
        {
            get 
            {
                try
                {
                    // Returns AppStrings.None when detached or when no staff are linked. Otherwise
                    // it joins each linked staff member's FullName with commas.
                    if (DomainContext == null || !JobTemplateTaskStaffMembers.Any())
                    {
                        return AppStrings.None;
                    }
                    return StringHelper.GetCommaSeparatedString(JobTemplateTaskStaffMembers.Select(jttsm => jttsm.StaffMember.FullName));
                }
                catch
                {
                    // Any exception while resolving the links or names makes the caption null
                    // instead of propagating.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the materials total cost.
        /// </summary>
        /// <value>
        /// The materials total cost.
        /// </value>
        public decimal MaterialsTotalCost
        {
            get 
            {
                // Adds the summed CostAmount of products to the summed CostAmount of misc costs.
                // Both queries run on each read, and an empty set contributes 0.
                return JobTemplateProducts.Sum(jobTemplateProduct => jobTemplateProduct.CostAmount) + 
                    JobTemplateMiscCosts.Sum(jobTemplateMiscCost => jobTemplateMiscCost.CostAmount);
            }
        }

        /// <summary>
        /// Gets the materials total amount.
        /// </summary>
        /// <value>
        /// The materials total amount.
        /// </value>
        public decimal MaterialsTotalAmount
        {
            get
            {
                // Same shape as MaterialsTotalCost but sums Amount.
                return JobTemplateProducts.Sum(jobTemplateProduct => jobTemplateProduct.Amount) +
                    JobTemplateMiscCosts.Sum(jobTemplateMiscCost => jobTemplateMiscCost.Amount);
            }
        }

        /// <summary>
        /// Gets the materials gross profit.
        /// </summary>
        /// <value>
        /// The materials gross profit.
        /// </value>
        public decimal MaterialsGrossProfit
        {
            get
            {
                // Same shape again, summing each child's own GrossProfit.
                return JobTemplateProducts.Sum(jobTemplateProduct => jobTemplateProduct.GrossProfit) +
                    JobTemplateMiscCosts.Sum(jobTemplateMiscCost => jobTemplateMiscCost.GrossProfit);
            }
        }

        /// <summary>
        /// Called when [raise property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void OnRaisePropertyChanged(string propertyName)
        {
            // Only the two child collections feed the computed totals, so only those names trigger
            // RaiseMaterialsTotalsChanged. Other names pass through with no extra events.
            if (propertyName == "JobTemplateProducts" || propertyName == "JobTemplateMiscCosts")
            {
                RaiseMaterialsTotalsChanged();
            }
        }

        /// <summary>
        /// Raises the materials totals changed.
        /// </summary>
        public void RaiseMaterialsTotalsChanged()
        {
            // Re-announces every property derived from the product and misc cost sets, since none
            // of them has a stored field that could raise its own change.
            RaisePropertyChanged("ActualCost");
            RaisePropertyChanged("EstimatedCostRemaining");
            RaisePropertyChanged("GrossProfit");
            RaisePropertyChanged("MaterialsTotalCost");
            RaisePropertyChanged("MaterialsTotalAmount");
            RaisePropertyChanged("MaterialsGrossProfit");
        }

        /// <summary>
        /// Raises the staff caption changed.
        /// </summary>
        public void RaiseStaffCaptionChanged()
        {
            // StaffCaption is computed, so this is the only shown way to signal that it has
            // changed.
            RaisePropertyChanged("StaffCaption");
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="context">The context.</param>
        protected override void OnLoaded(DomainContext context)
        {
            // Once loaded, the child sets can be resolved, so the staff collection and all
            // material totals are re-announced.
            RaisePropertyChanged("JobTemplateTaskStaffMembers");
            RaiseMaterialsTotalsChanged();
        }

        /// <summary>
        /// Metadata to display name properties nicely on the UI automatically.
        /// </summary>
        public class JobTemplateTaskMetadata
        {
            /// <summary>
            /// Gets or sets the display name.
            /// </summary>
            /// <value>
            /// The display name.
            /// </value>
            [ValueRequired]
            [Length(50)]
            [Description(typeof(AppStrings), "Name")]
            public string DisplayName { get; set; }
        }
    }

    /// <summary>
    /// Typed pair of current and original task states. The explicit interface setters cast to
    /// JobTemplateTaskEntity, so passing another Entity subtype throws InvalidCastException.
    /// </summary>
    public class JobTemplateTaskEntityChangeSet : IEntityChangeSet
    {
        public JobTemplateTaskEntity CurrentEntity { get; set; }

        public JobTemplateTaskEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                CurrentEntity = (JobTemplateTaskEntity)value;
            }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return OriginalEntity;
            }
            set
            {
                OriginalEntity = (JobTemplateTaskEntity)value;
            }
        }
    }
}
