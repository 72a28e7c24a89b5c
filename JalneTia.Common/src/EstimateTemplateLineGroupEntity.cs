/*
 * Defines a group of lines inside an estimate template as an entity tracked by a DomainContext.
 * Its setters raise a changing event before the field is written and a changed event after it. The
 * group points at its template through EstimateTemplateId, and EstimateTemplate resolves that id
 * through the context. EstimateTemplateLines gathers the lines whose group id equals this group's
 * key, ordered by SortOrder. The attached validator rejects a DisplayName that another group of
 * the same template already uses, and the metadata class limits DisplayName to 50 characters and
 * requires a value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace JalneTia
{
    [Metadata(typeof(EstimateTemplateLineGroupEntity.EstimateTemplateLineGroupMetadata))]
    [CustomValidator(typeof(EstimateTemplateLineGroupEntityValidator), "Validate")]
    public class EstimateTemplateLineGroupEntity : Entity
    {
        #region Fields
        /// <summary>
        /// Backing fields: each setter compares against these, so assigning the current value
        /// raises no events.
        /// </summary>
        private System.Guid _id;
        private string _displayName;
        private string _description;
        private decimal _cost;
        private decimal _grossProfit;
        private decimal _total;
        private int _sortOrder;
        private System.Guid _estimateTemplateId;
        #endregion

        #region Properties

        /// <summary>
        /// A new list is built on every read. In customer mode it holds only Total; otherwise it
        /// holds Cost, GrossProfit and Total in that order. It reads AppContext.Current, so a
        /// current context must exist.
        /// </summary>
        public IEnumerable<TotalItem> TotalItems
        {
            get
            {
                var totals = new List<TotalItem>();
                if (!AppContext.Current.UserSettings.IsCustomerMode)
                {
                    var cost = new TotalItem(AppStrings.Cost, Cost);
                    totals.Add(cost);
                    var grossProfit = new TotalItem(AppStrings.GrossProfit, GrossProfit);
                    totals.Add(grossProfit);
                }
                var total = new TotalItem(AppStrings.Total, Total);
                totals.Add(total);
                return totals;
            }
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public override Object Key
        {
            // The key is the Id guid; EstimateTemplateLines compares line group ids against it as
            // a Guid?.
            get { return this.Id; }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public System.Guid Id
        {
            get { return this._id; }
            set
            {
                if (this._id != value)
                {
                    // Once the entity belongs to a DomainContext its key is fixed, and any real
                    // change throws; before attachment it can be set freely.
                    if (this.DomainContext != null)
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public String DisplayName
        {
            get { return this._displayName; }
            set
            {
                if (this._displayName != value)
                {
                    this.RaisePropertyChanging("DisplayName");
                    this._displayName = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public String Description
        {
            get { return this._description; }
            set
            {
                if (this._description != value)
                {
                    this.RaisePropertyChanging("Description");
                    this._description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Decimal Cost
        {
            get { return this._cost; }
            set
            {
                if (this._cost != value)
                {
                    this.RaisePropertyChanging("Cost");
                    this._cost = value;
                    this.RaisePropertyChanged("Cost");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Decimal GrossProfit
        {
            get { return this._grossProfit; }
            set
            {
                if (this._grossProfit != value)
                {
                    this.RaisePropertyChanging("GrossProfit");
                    this._grossProfit = value;
                    this.RaisePropertyChanged("GrossProfit");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Decimal Total
        {
            get { return this._total; }
            set
            {
                if (this._total != value)
                {
                    this.RaisePropertyChanging("Total");
                    this._total = value;
                    this.RaisePropertyChanged("Total");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Int32 SortOrder
        {
            get { return this._sortOrder; }
            set
            {
                if (this._sortOrder != value)
                {
                    this.RaisePropertyChanging("SortOrder");
                    this._sortOrder = value;
                    this.RaisePropertyChanged("SortOrder");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public System.Guid EstimateTemplateId
        {
            get { return this._estimateTemplateId; }
            set
            {
                if (this._estimateTemplateId != value)
                {
                    // The old and new templates are looked up before the write, so both parents'
                    // EstimateTemplateLineGroups collections can be notified. When the entity is
                    // detached both lookups are null and only this entity's events fire.
                    var previousValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), _estimateTemplateId);
                    var newValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), value);
                    // All changing events fire before the field write and all changed events after
                    // it, so handlers of the changing events still see the old id.
                    this.RaisePropertyChanging("EstimateTemplateId");
                    this.RaisePropertyChanging("EstimateTemplate");
                    previousValue?.RaisePropertyChanging("EstimateTemplateLineGroups");
                    newValue?.RaisePropertyChanging("EstimateTemplateLineGroups");
                    this._estimateTemplateId = value;
                    this.RaisePropertyChanged("EstimateTemplateId");
                    this.RaisePropertyChanged("EstimateTemplate");
                    previousValue?.RaisePropertyChanged("EstimateTemplateLineGroups");
                    newValue?.RaisePropertyChanged("EstimateTemplateLineGroups");
                }
            }
        }

        public EstimateTemplateEntity EstimateTemplate
        {
            get
            {
                // Returns null when the entity is detached or the id is Guid.Empty; otherwise the
                // lookup can still yield null if the template is not in the context.
                if (this.DomainContext == null || this.EstimateTemplateId == default(Guid))
                    return null;
                return this.DomainContext.FindEntityByEntityKey<EstimateTemplateEntity>(new EntityKey(typeof(EstimateTemplateEntity), EstimateTemplateId));
            }
            set
            {
                // The comparison is against the resolved template, so assigning the template
                // already linked does nothing.
                if (this.EstimateTemplate != value)
                {
                    if (value != null)
                    {
                        // A template is only accepted when it is in the same DomainContext as this
                        // group, since the link is stored as an id resolved through that context.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        // Writing the id raises the id, navigation and parent-collection
                        // notifications through the EstimateTemplateId setter.
                        this.EstimateTemplateId = (Guid)value.Key;
                    }
                    else
                    {
                        // Null clears the link to Guid.Empty, which the getter treats as no
                        // template.
                        this.EstimateTemplateId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("EstimateTemplate");
                }
            }
        }

        public IEnumerable<EstimateTemplateLineEntity> EstimateTemplateLines
        {
            get
            {
                var estimateTemplateLines = new List<EstimateTemplateLineEntity>();
                // Every line in the context's set is scanned on each read. DomainContext is used
                // directly here, so the group must be attached when this is read.
                foreach (var estimateTemplateLine in DomainContext.GetEntitySet<EstimateTemplateLineEntity>())
                    if (estimateTemplateLine.EstimateTemplateLineGroupId == (Guid?)Key)
                        estimateTemplateLines.Add(estimateTemplateLine);
                var result = (IEnumerable<EstimateTemplateLineEntity>)estimateTemplateLines;
                // The sort hook replaces the result through the ref parameter; OrderBy is
                // deferred, so ordering happens when the caller enumerates.
                OnSortEstimateTemplateLines(estimateTemplateLines, ref result);
                return result;
            }
        }
        #endregion

        #region Navigation handling methods
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Uses the stored template id so that template's EstimateTemplateLineGroups collection
            // reports the change.
            RaiseParentCollectionChanged(context, _estimateTemplateId, typeof(EstimateTemplateEntity), "EstimateTemplateLineGroups");
        }
        #endregion

        #region Sort methods

        private void OnSortEstimateTemplateLines(IEnumerable<EstimateTemplateLineEntity> estimateTemplateLines, ref IEnumerable<EstimateTemplateLineEntity> sortedEstimateTemplateLines)
        {
            // OrderBy is a stable sort, so lines with equal SortOrder keep the order in which they
            // were found in the set.
            sortedEstimateTemplateLines = estimateTemplateLines.OrderBy(etl => etl.SortOrder);
        }
        #endregion

        public class EstimateTemplateLineGroupMetadata
        {
            #region Properties
            /// <summary>
            /// DisplayName: at most 50 characters, required, and labelled by the AppStrings entry
            /// "Name".
            /// </summary>
            [Length(50), Description(typeof(AppStrings), "Name"), ValueRequired]
            public string DisplayName { get; set; }
            #endregion
        }
    }

    public class EstimateTemplateLineGroupEntityValidator
    {
        /// <summary>
        /// Reaches the sibling groups through EstimateTemplate, so the group must be attached with
        /// a template that resolves. Matching uses reference inequality and case-sensitive string
        /// equality, so "Labour" and "labour" may coexist, while two null names count as
        /// duplicates.
        /// </summary>
        public static IEnumerable<ValidationResult> Validate(EstimateTemplateLineGroupEntity estimateLineGroup, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();
            if (estimateLineGroup.EstimateTemplate.EstimateTemplateLineGroups.Any(elg => elg != estimateLineGroup && elg.DisplayName == estimateLineGroup.DisplayName))
            {
                var message = string.Format(AppStrings.ValueExistsMessage, estimateLineGroup.DisplayName);
                results.Add(new ValidationResult(message, new string[] { "DisplayName" }));
            }
            return results;
        }
    }
}
