/*
 * Models a job task held in a DomainContext. It has stored, serialized fields that raise changing
 * and changed notifications, and a JobId foreign key resolved to its JobEntity by key lookup. Its
 * child collections are built by scanning the context's entity sets for rows whose JobTaskId
 * equals this task's Id, and its cost, revenue and profit totals are calculated from those
 * children. The totals are never stored: each read rescans the children, and the
 * Raise*TotalsChanged methods only announce that bound views should read them again. Those
 * announcements happen when a child collection name is raised on this entity and when the entity
 * is loaded. Setting IsCompleted on an attached entity also stamps or clears CompletedBy and
 * CompletedOn.
 */
namespace JalneTia
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Newtonsoft.Json;
   using System.ComponentModel;
   using System.Collections;
   using System.Runtime.Serialization;

   /// <summary>
   /// Registers the nested JobTaskMetadata as validation metadata and names
   /// JobTaskEntityValidator.Validate as a custom validator for the whole entity.
   /// </summary>
   [Metadata(typeof(JobTaskEntity.JobTaskMetadata))]
   [CustomValidator(typeof(JobTaskEntityValidator), "Validate")]
   public class JobTaskEntity : Entity
   {
      /// <summary>
      /// The identity inside a DomainContext is Id; children's JobTaskId foreign keys are compared
      /// against this boxed value after casting it to Guid or Guid?.
      /// </summary>
      public override object Key
      {
         get { return this.Id; }
      }

      private Guid _Id;
      [DataMember]
      [JsonProperty]
      public Guid Id
      {
         get { return this._Id; }
         set
         {
            // Assigning an equal value does nothing and raises no notifications; every setter in
            // this class follows that pattern.
            if (this._Id != value)
            {
               // Once the entity is attached, the context locates it by this key, so changing it
               // throws; only a detached entity can be re-keyed.
               if (this.DomainContext != null)
               {
                  throw new Exception(Entity.KeyPropertyChangeError);
               }

               this.RaisePropertyChanging("Id");
               this._Id = value;
               this.RaisePropertyChanged("Id");
            }
         }
      }

      private string _DisplayName;
      [DataMember]
      [JsonProperty]
      public string DisplayName
      {
         get { return this._DisplayName; }
         set
         {
            if (this._DisplayName != value)
            {
               // Each scalar setter raises Changing before the field is written and Changed after
               // it, so listeners can see the old value and then the new one.
               this.RaisePropertyChanging("DisplayName");
               this._DisplayName = value;
               this.RaisePropertyChanged("DisplayName");
            }
         }
      }

      private string _Description;
      [DataMember]
      [JsonProperty]
      public string Description
      {
         get { return this._Description; }
         set
         {
            if (this._Description != value)
            {
               this.RaisePropertyChanging("Description");
               this._Description = value;
               this.RaisePropertyChanged("Description");
            }
         }
      }

      private DateTime? _DueDate;
      [DataMember]
      [JsonProperty]
      public DateTime? DueDate
      {
         get { return this._DueDate; }
         set
         {
            if (this._DueDate != value)
            {
               this.RaisePropertyChanging("DueDate");
               this._DueDate = value;
               this.RaisePropertyChanged("DueDate");
            }
         }
      }

      private decimal? _EstimatedCost;
      [DataMember]
      [JsonProperty]
      public decimal? EstimatedCost
      {
         get { return this._EstimatedCost; }
         set
         {
            if (this._EstimatedCost != value)
            {
               this.RaisePropertyChanging("EstimatedCost");
               this._EstimatedCost = value;
               this.RaisePropertyChanged("EstimatedCost");
               // Runs after the Changed notification, so the calculated properties shown alongside
               // the estimate are announced with the new estimate already stored.
               this.OnEstimatedCostChanged();
            }
         }
      }

      private int _SortOrder;
      [DataMember]
      [JsonProperty]
      public int SortOrder
      {
         get { return this._SortOrder; }
         set
         {
            if (this._SortOrder != value)
            {
               this.RaisePropertyChanging("SortOrder");
               this._SortOrder = value;
               this.RaisePropertyChanged("SortOrder");
            }
         }
      }

      private bool _IsCompleted;
      [DataMember]
      [JsonProperty]
      public bool IsCompleted
      {
         get { return this._IsCompleted; }
         set
         {
            if (this._IsCompleted != value)
            {
               this.RaisePropertyChanging("IsCompleted");
               this._IsCompleted = value;
               this.RaisePropertyChanged("IsCompleted");
               // Runs after IsCompleted has been stored and announced, so OnIsCompletedChanged
               // reads the new value when deciding whether to stamp or clear the completion
               // fields.
               this.OnIsCompletedChanged();
            }
         }
      }

      private DateTime? _CompletedOn;
      [DataMember]
      [JsonProperty]
      public DateTime? CompletedOn
      {
         get { return this._CompletedOn; }
         set
         {
            if (this._CompletedOn != value)
            {
               this.RaisePropertyChanging("CompletedOn");
               this._CompletedOn = value;
               this.RaisePropertyChanged("CompletedOn");
            }
         }
      }

      private string _CompletedBy;
      [DataMember]
      [JsonProperty]
      public string CompletedBy
      {
         get { return this._CompletedBy; }
         set
         {
            if (this._CompletedBy != value)
            {
               this.RaisePropertyChanging("CompletedBy");
               this._CompletedBy = value;
               this.RaisePropertyChanged("CompletedBy");
            }
         }
      }

      private DateTime _CreatedOn;
      [DataMember]
      [JsonProperty]
      public DateTime CreatedOn
      {
         get { return this._CreatedOn; }
         set
         {
            if (this._CreatedOn != value)
            {
               this.RaisePropertyChanging("CreatedOn");
               this._CreatedOn = value;
               this.RaisePropertyChanged("CreatedOn");
            }
         }
      }

      private string _CreatedBy;
      [DataMember]
      [JsonProperty]
      public string CreatedBy
      {
         get { return this._CreatedBy; }
         set
         {
            if (this._CreatedBy != value)
            {
               this.RaisePropertyChanging("CreatedBy");
               this._CreatedBy = value;
               this.RaisePropertyChanged("CreatedBy");
            }
         }
      }

      private Guid _JobId;
      [DataMember]
      [JsonProperty]
      public Guid JobId
      {
         get { return this._JobId; }
         set
         {
            if (this._JobId != value)
            {
               // Both parents are looked up before the field changes, because the old key is gone
               // afterwards; either lookup yields null when detached or when no JobEntity with
               // that key is loaded.
               Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), this._JobId);
               Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), value);

               // This entity and both jobs raise Changing before the write and Changed after it,
               // so the old and the new job are each told their JobTasks collection changed.
               this.RaisePropertyChanging("JobId");
               this.RaisePropertyChanging("Job");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanging("JobTasks");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanging("JobTasks");
               }
               this._JobId = value;
               this.RaisePropertyChanged("JobId");
               this.RaisePropertyChanged("Job");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanged("JobTasks");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanged("JobTasks");
               }
            }
         }
      }

      public JobEntity Job
      {
         get
         {
            // A detached task or an empty Guid resolves to null without any lookup.
            if (this.DomainContext == null || this.JobId == default(Guid))
            {
               return null;
            }

            return this.DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
         }
         set
         {
            // Comparing with the currently resolved job makes reassigning the same job a no-op.
            if (this.Job != value)
            {
               if (value != null)
               {
                  // A job can only be linked when both entities belong to the same DomainContext;
                  // otherwise the assignment throws before any key is written.
                  if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                  {
                     throw new Exception(Entity.NavigationPropertyDomainContextError);
                  }

                  // Only the foreign key is stored, and the JobId setter raises the Job
                  // notifications and informs both jobs.
                  this.JobId = (Guid)value.Key;
               }
               else
               {
                  // Clearing the job writes the empty Guid, which the getter maps back to null.
                  this.JobId = default(Guid);
               }

               this.RaisePropertyChanged("Job");
            }
         }
      }

      public IEnumerable<JobMiscCostEntity> JobMiscCosts
      {
         get
         {
            // A new list is built on every read by scanning the whole JobMiscCostEntity set, so
            // the cost grows with the set size and the caller gets a snapshot that does not follow
            // later changes.
            List<JobMiscCostEntity> result = new List<JobMiscCostEntity>();
            foreach (JobMiscCostEntity jmc in this.DomainContext.GetEntitySet<JobMiscCostEntity>())
            {
               // The key is cast to Guid? to match the nullable JobTaskId, so costs that have no
               // task never match.
               if (jmc.JobTaskId == (Guid?)this.Key)
               {
                  result.Add(jmc);
               }
            }

            return result;
         }
      }

      public IEnumerable<JobProductEntity> JobProducts
      {
         get
         {
            List<JobProductEntity> result = new List<JobProductEntity>();
            foreach (JobProductEntity jp in this.DomainContext.GetEntitySet<JobProductEntity>())
            {
               if (jp.JobTaskId == (Guid?)this.Key)
               {
                  result.Add(jp);
               }
            }

            return result;
         }
      }

      public IEnumerable<JobTaskStaffMemberEntity> JobTaskStaffMembers
      {
         get
         {
            List<JobTaskStaffMemberEntity> result = new List<JobTaskStaffMemberEntity>();
            // A detached entity (null context) yields an empty array instead of a scan.
            var entitySet = this.DomainContext?.GetEntitySet<JobTaskStaffMemberEntity>();
            if (entitySet == null)
            {
               return Array.Empty<JobTaskStaffMemberEntity>();
            }

            foreach (JobTaskStaffMemberEntity jtsm in entitySet)
            {
               // JobTaskId is a non-nullable Guid on staff links, so the key is cast to Guid here.
               if (jtsm.JobTaskId == (Guid)this.Key)
               {
                  result.Add(jtsm);
               }
            }

            return result;
         }
      }

      public IEnumerable<ScheduleItemEntity> ScheduleItems
      {
         get
         {
            List<ScheduleItemEntity> result = new List<ScheduleItemEntity>();
            foreach (ScheduleItemEntity si in this.DomainContext.GetEntitySet<ScheduleItemEntity>())
            {
               if (si.JobTaskId == (Guid?)this.Key)
               {
                  result.Add(si);
               }
            }

            return result;
         }
      }

      public IEnumerable<TimesheetEntryEntity> TimesheetEntries
      {
         get
         {
            List<TimesheetEntryEntity> result = new List<TimesheetEntryEntity>();
            // The timesheet totals read this property several times per calculation, and each read
            // rescans the whole set.
            foreach (TimesheetEntryEntity tse in this.DomainContext.GetEntitySet<TimesheetEntryEntity>())
            {
               if (tse.JobTaskId == (Guid?)this.Key)
               {
                  result.Add(tse);
               }
            }

            return result;
         }
      }

      public IEnumerable<JobTimerEntity> JobTimers
      {
         get
         {
            List<JobTimerEntity> result = new List<JobTimerEntity>();
            foreach (JobTimerEntity jt in this.DomainContext.GetEntitySet<JobTimerEntity>())
            {
               if (jt.JobTaskId == (Guid?)this.Key)
               {
                  result.Add(jt);
               }
            }

            return result;
         }
      }

      #region Notification methods

      /// <summary>
      /// Implements logic to raise change notifications for collection and complex properties
      /// of parent entities when any property of this entity has changed.  This happens when
      /// something like this entity's foreign key changes, in which case the navigation
      /// properties in parent entities need to be notifified that their value has changed.
      /// 
      /// This method is invoked automatically as a result of an entity property change and
      /// should not be called manually.
      /// </summary>
      protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
      {
         // Uses the backing field directly, so the JobEntity whose key is currently stored is told
         // that its JobTasks collection changed.
         RaiseParentCollectionChanged(context, this._JobId, typeof(JobEntity), "JobTasks");
      }

      /// <summary>
      /// Executed when the estimated cost property changes.  Allows us to make sure that
      /// the calculated properties for Actual and Estimated Cost Remaining raise a change
      /// notification so that the UI can update its logic based on the changes.
      /// </summary>
      private void OnEstimatedCostChanged()
      {
         this.RaisePropertyChanged("ActualCost");
         this.RaisePropertyChanged("EstimatedCostRemaining");
      }

      /// <summary>
      /// Executed when the IsCompleted property is changed.  Responsible for updating
      /// the CompletedBy and CompletedOn property values.
      /// </summary>
      private void OnIsCompletedChanged()
      {
         // Only record CompletedBy/CompletedOn if this change occurs
         // for a connected entity and we are not currently in the
         // middle of a Copy operation
         if (this.DomainContext == null || this.InCopyOperation)
         {
            return;
         }

         if (this.IsCompleted)
         {
            // Stamps the current staff member's full name and the application's current time; both
            // setters raise their own notifications.
            this.CompletedBy = AppContext.Current.StaffMember.FullName;
            this.CompletedOn = AppContext.Current.GetNow();
         }
         else
         {
            // Unchecking clears both stamps, so a reopened task carries no completion data.
            this.CompletedBy = null;
            this.CompletedOn = null;
         }
      }

      #endregion

      #region Calculated members

      public decimal ActualCost
      {
         // Example: a timesheet cost of 127.50 plus a materials cost of 80.00 gives 207.50; both
         // parts are recomputed from the children on every read.
         get { return this.TimesheetEntriesTotalCost + this.MaterialsTotalCost; }
      }

      public decimal EstimatedCostRemaining
      {
         get
         {
            decimal estimatedCostRemaining = default(decimal);
            // With no estimate the result is 0. With one, it can go negative: an estimate of
            // 150.00 minus an actual of 207.50 gives -57.50.
            if (this.EstimatedCost.HasValue)
            {
               estimatedCostRemaining = (decimal)this.EstimatedCost - this.ActualCost;
            }
            return estimatedCostRemaining;
         }
      }

      public decimal GrossProfit
      {
         get
         {
            // Adds labour profit and materials profit, each computed from the children at the time
            // of the read.
            return this.TimesheetEntriesGrossProfit + this.MaterialsGrossProfit;
         }
      }

      public string StaffCaption
      {
         get
         {
            try
            {
               // Shows AppStrings.None when detached or when there are no staff links, and
               // otherwise joins each linked staff member's full name with commas;
               // JobTaskStaffMembers is enumerated twice, rescanning the set each time.
               return
                  this.DomainContext == null || this.JobTaskStaffMembers.Count() == 0
                     ? AppStrings.None
                     : StringHelper.GetCommaSeparatedString(
                        this.JobTaskStaffMembers.Select(jtsm => jtsm.StaffMember.FullName));
            }
            catch
            {
               // Any exception while building the caption, such as a link whose StaffMember
               // resolves to null, produces a null caption instead of propagating.
               return null;
            }
         }
      }

      public decimal MaterialsTotalCost
      {
         get
         {
            decimal result = default(decimal);
            // Adds the cost of every product and miscellaneous cost line linked to this task,
            // invoiced or not; no rounding is applied.
            foreach (JobProductEntity jp in this.JobProducts)
            {
               result += jp.CostAmount;
            }

            foreach (JobMiscCostEntity jmc in this.JobMiscCosts)
            {
               result += jmc.CostAmount;
            }

            return result;
         }
      }

      public decimal MaterialsTotalAmount
      {
         get
         {
            decimal result = default(decimal);
            // Same walk as MaterialsTotalCost, but over the charged Amount instead of CostAmount.
            foreach (JobProductEntity jp in this.JobProducts)
            {
               result += jp.Amount;
            }

            foreach (JobMiscCostEntity jmc in this.JobMiscCosts)
            {
               result += jmc.Amount;
            }

            return result;
         }
      }

      public decimal MaterialsToInvoice
      {
         get
         {
            decimal result = default(decimal);
            // Only lines with no InvoiceId count, so this is the material charge still to be
            // billed.
            foreach (JobProductEntity jp in this.JobProducts.Where(jp => !jp.InvoiceId.HasValue))
            {
               result += jp.Amount;
            }

            foreach (JobMiscCostEntity jmc in this.JobMiscCosts.Where(jmc => !jmc.InvoiceId.HasValue))
            {
               result += jmc.Amount;
            }

            return result;
         }
      }

      public decimal MaterialsGrossProfit
      {
         get
         {
            decimal result = default(decimal);
            // Adds the GrossProfit each line reports; profit is not recomputed from amount and
            // cost here.
            foreach (JobProductEntity jp in this.JobProducts)
            {
               result += jp.GrossProfit;
            }

            foreach (JobMiscCostEntity jmc in this.JobMiscCosts)
            {
               result += jmc.GrossProfit;
            }

            return result;
         }
      }

      public double TimesheetEntriesTotalHours
      {
         get
         {
            // A raw sum of durations over all entries, including those without a WorkType; no
            // rounding or minimum-period rules apply.
            double totalDuration = 0d;
            foreach (TimesheetEntryEntity tse in this.TimesheetEntries)
            {
               totalDuration += tse.Duration;
            }

            return totalDuration;
         }
      }

      public decimal TimesheetEntriesTotalCost
      {
         get
         {
            decimal result = default(decimal);
            foreach (TimesheetEntryEntity tse in this.TimesheetEntries)
            {
               // Each entry's own duration is multiplied by its staff unit cost, and the products
               // are summed unrounded and then rounded once. Example: 1.5 × 40.00 + 2.25 × 30.00 =
               // 127.50.
               result += Convert.ToDecimal(tse.Duration) * tse.StaffMemberUnitCost;
            }

            result = CurrencyHelper.Round(result);

            return result;
         }
      }

      public decimal TimesheetEntriesTotalAmount
      {
         get
         {
            decimal result = default(decimal);
            // Without a job there is no price group or tax method to rate against, so the amount
            // stays 0.
            if (this.Job != null)
            {
               // Entries without a WorkType cannot be rated and add nothing. The query is
               // deferred, so each use below reads TimesheetEntries again and rescans the set.
               var tseWorkTypesQuery = this.TimesheetEntries
                  .Where(tse => tse.WorkType != null);
               // Durations are summed per distinct WorkType first, so rounding and minimum-period
               // rules apply once per work type, not per entry: entries of 0.4 and 0.3 hours under
               // one type reach the rules as 0.7.
               foreach (WorkTypeEntity workType in tseWorkTypesQuery.Select(tse => tse.WorkType).Distinct())
               {
                  decimal duration =
                     Convert.ToDecimal(tseWorkTypesQuery
                        .Where(tse => tse.WorkType == workType)
                        .Sum(tse => tse.Duration));
                  duration = WorkTypeHelper.ApplyRoundingAndMinimumPeriodRules(workType, duration);
                  // The rate depends on the work type, the job's price group, the work type's tax
                  // rate and the job's tax calculation method.
                  decimal rate =
                     WorkTypeRateHelper.GetWorkTypeRate(
                        workType
                        , this.Job.PriceGroup
                        , workType.TaxRate.Rate
                        , this.Job.TaxCalculationMethodId);
                  decimal amount = duration * rate;

                  result += amount;
               }

               // Per-type amounts are added unrounded and the total is rounded once.
               result = CurrencyHelper.Round(result);
            }

            return result;
         }
      }

      public decimal TimesheetEntriesToInvoice
      {
         get
         {
            decimal result = default(decimal);

            // Same per-work-type calculation as TimesheetEntriesTotalAmount, limited to entries
            // with no InvoiceId, so the rules apply to each type's still-unbilled hours only.
            var tseWorkTypesQuery = this.TimesheetEntries
               .Where(tse => tse.WorkType != null && !tse.InvoiceId.HasValue);
            foreach (WorkTypeEntity workType in tseWorkTypesQuery.Select(tse => tse.WorkType).Distinct())
            {
               decimal duration =
                  Convert.ToDecimal(tseWorkTypesQuery
                     .Where(tse => tse.WorkType == workType)
                     .Sum(tse => tse.Duration));
               duration = WorkTypeHelper.ApplyRoundingAndMinimumPeriodRules(workType, duration);
               decimal rate =
                  WorkTypeRateHelper.GetWorkTypeRate(
                     workType, this.Job.PriceGroup, workType.TaxRate.Rate, this.Job.TaxCalculationMethodId);
               decimal amount = duration * rate;

               result += amount;
            }

            result = CurrencyHelper.Round(result);

            return result;
         }
      }

      public decimal TimesheetEntriesGrossProfit
      {
         get
         {
            decimal totalCost = default(decimal);
            decimal totalAmount = default(decimal);
            // Cost covers every entry, including those without a WorkType, while the amount below
            // covers only rated entries.
            foreach (TimesheetEntryEntity tse in this.TimesheetEntries)
            {
               totalCost += Convert.ToDecimal(tse.Duration) * tse.StaffMemberUnitCost;
            }

            var tseWorkTypesQuery = this.TimesheetEntries.Where(tse => tse.WorkType != null);
            foreach (WorkTypeEntity workType in tseWorkTypesQuery.Select(tse => tse.WorkType).Distinct())
            {
               decimal duration = 
                  Convert.ToDecimal(tseWorkTypesQuery
                     .Where(tse => tse.WorkType == workType)
                     .Sum(tse => tse.Duration));
               duration = WorkTypeHelper.ApplyRoundingAndMinimumPeriodRules(workType, duration);
               // This call passes a fixed tax calculation method value instead of the job's
               // TaxCalculationMethodId, so this amount can differ from
               // TimesheetEntriesTotalAmount.
               decimal rate =
                  WorkTypeRateHelper.GetWorkTypeRate(workType, this.Job.PriceGroup, workType.TaxRate.Rate, 1);
               decimal amount = duration * rate;
               totalAmount += amount;
            }

            // Each total is rounded before the subtraction, so profit is the difference of two
            // rounded figures.
            return CurrencyHelper.Round(totalAmount) - CurrencyHelper.Round(totalCost);
         }
      }
      #endregion

      protected override void OnRaisePropertyChanged(string propertyName)
      {
         // This base-class hook runs for each property change on this entity. When a child
         // collection name is raised here, as child foreign key setters do for their parent, the
         // totals built on that collection are announced. A JobTaskStaffMembers change is not
         // handled here; StaffCaption is announced only through RaiseStaffCaptionChanged.
         if (propertyName == "JobProducts"
             || propertyName == "JobMiscCosts")
         {
            this.RaiseMaterialsTotalsChanged();
         }
         else if (propertyName == "TimesheetEntries")
         {
            this.RaiseTimesheetTotalsChanged();
         }
      }

      /// <summary>
      /// Announces every calculated property that reads material lines, including the combined
      /// ActualCost, EstimatedCostRemaining and GrossProfit; nothing is recomputed until a listener
      /// reads them.
      /// </summary>
      public void RaiseMaterialsTotalsChanged()
      {
         this.RaisePropertyChanged("ActualCost");
         this.RaisePropertyChanged("EstimatedCostRemaining");
         this.RaisePropertyChanged("GrossProfit");

         this.RaisePropertyChanged("MaterialsTotalCost");
         this.RaisePropertyChanged("MaterialsTotalAmount");
         this.RaisePropertyChanged("MaterialsToInvoice");
         this.RaisePropertyChanged("MaterialsGrossProfit");
      }

      /// <summary>
      /// Announces every calculated property that reads timesheet entries, including the combined
      /// totals that add labour to materials.
      /// </summary>
      public void RaiseTimesheetTotalsChanged()
      {
         this.RaisePropertyChanged("ActualCost");
         this.RaisePropertyChanged("EstimatedCostRemaining");
         this.RaisePropertyChanged("GrossProfit");

         this.RaisePropertyChanged("TimesheetEntriesTotalHours");
         this.RaisePropertyChanged("TimesheetEntriesTotalCost");
         this.RaisePropertyChanged("TimesheetEntriesTotalAmount");
         this.RaisePropertyChanged("TimesheetEntriesToInvoice");
         this.RaisePropertyChanged("TimesheetEntriesGrossProfit");
      }

      /// <summary>
      /// The only method in this class that announces StaffCaption, so code that adds or removes
      /// staff links has to call it.
      /// </summary>
      public void RaiseStaffCaptionChanged()
      {
         this.RaisePropertyChanged("StaffCaption");
      }

      protected override void OnLoaded(DomainContext context)
      {
         // After loading into a context, the collections and totals that depend on the context's
         // other entity sets are announced, so bound views read them again.
         this.RaisePropertyChanged("JobTaskStaffMembers");
         this.RaiseTimesheetTotalsChanged();
         this.RaiseMaterialsTotalsChanged();
      }

      public IEnumerable<ScheduleItemEntity> VisibleScheduleItems
      {
         get
         {
            // A deferred filter over the snapshot list that ScheduleItems builds when this getter
            // runs; Visible is checked each time the result is enumerated.
            return
               this.ScheduleItems
                  .Where(si => si.Visible);
         }
      }

      /// <summary>
      /// The target of the class-level Metadata attribute: DisplayName is marked required,
      /// constrained by Length(50) and described by the AppStrings Name resource.
      /// </summary>
      public class JobTaskMetadata
      {
         [ValueRequired]
         [Length(50)]
         [Description(typeof(AppStrings), "Name")]
         public string DisplayName { get; set; }
      }
   }
}
