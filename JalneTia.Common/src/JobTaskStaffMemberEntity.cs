/*
 * Links one staff member to one job task and one job, holding the three foreign keys plus its own
 * Id key. Each key setter looks up the old and new parent in the DomainContext, raises Changing on
 * itself and both parents, writes the field, then raises Changed. That way each parent's
 * JobTaskStaffMembers collection is told to re-read. The navigation properties resolve these keys
 * by lookup and write through the key setters. JobTaskEntity builds its JobTaskStaffMembers list
 * and StaffCaption from these links.
 */
namespace JalneTia
{
   using System;
   using Newtonsoft.Json;
   using System.Runtime.Serialization;

   public class JobTaskStaffMemberEntity : Entity
   {
      /// <summary>
      /// Identity is Id rather than the pair of task and staff member, so nothing here stops two
      /// links from joining the same task and staff member.
      /// </summary>
      public override object Key
      {
         get { return this.Id; }
      }

      private Guid _JobTaskId;
      [DataMember]
      [JsonProperty]
      public Guid JobTaskId
      {
         get { return this._JobTaskId; }
         set
         {
            if (this._JobTaskId != value)
            {
               // Parents are found before the field changes, because the old key is gone
               // afterwards; either lookup is null when detached or when that task is not loaded.
               Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobTaskEntity), this._JobTaskId);
               Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobTaskEntity), value);

               // Changing on this link and both tasks comes before the write and Changed comes
               // after it, so the old task stops listing this link and the new task starts.
               this.RaisePropertyChanging("JobTaskId");
               this.RaisePropertyChanging("JobTask");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanging("JobTaskStaffMembers");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanging("JobTaskStaffMembers");
               }
               this._JobTaskId = value;
               this.RaisePropertyChanged("JobTaskId");
               this.RaisePropertyChanged("JobTask");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanged("JobTaskStaffMembers");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanged("JobTaskStaffMembers");
               }
            }
         }
      }

      private Guid _Id;
      [DataMember]
      [JsonProperty]
      public Guid Id
      {
         get { return this._Id; }
         set
         {
            if (this._Id != value)
            {
               // The key is fixed once attached, and changing it then throws.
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

      private Guid _StaffMemberId;
      [DataMember]
      [JsonProperty]
      public Guid StaffMemberId
      {
         get { return this._StaffMemberId; }
         set
         {
            if (this._StaffMemberId != value)
            {
               // The staff member parents are notified under the same collection name,
               // JobTaskStaffMembers, as the job task.
               Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), this._StaffMemberId);
               Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(StaffMemberEntity), value);

               this.RaisePropertyChanging("StaffMemberId");
               this.RaisePropertyChanging("StaffMember");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanging("JobTaskStaffMembers");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanging("JobTaskStaffMembers");
               }
               this._StaffMemberId = value;
               this.RaisePropertyChanged("StaffMemberId");
               this.RaisePropertyChanged("StaffMember");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanged("JobTaskStaffMembers");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanged("JobTaskStaffMembers");
               }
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
               // Jobs are likewise notified under JobTaskStaffMembers, so moving a link between
               // jobs informs both.
               Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), this._JobId);
               Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(JobEntity), value);

               this.RaisePropertyChanging("JobId");
               this.RaisePropertyChanging("Job");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanging("JobTaskStaffMembers");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanging("JobTaskStaffMembers");
               }
               this._JobId = value;
               this.RaisePropertyChanged("JobId");
               this.RaisePropertyChanged("Job");
               if (oldParent != null)
               {
                  oldParent.RaisePropertyChanged("JobTaskStaffMembers");
               }
               if (newParent != null)
               {
                  newParent.RaisePropertyChanged("JobTaskStaffMembers");
               }
            }
         }
      }

      public JobEntity Job
      {
         get
         {
            // A detached link or an empty Guid resolves to null without a lookup.
            if (this.DomainContext == null || this.JobId == default(Guid))
            {
               return null;
            }

            return this.DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
         }
         set
         {
            if (this.Job != value)
            {
               if (value != null)
               {
                  // Both entities must share one DomainContext, or the assignment throws before
                  // any key is written.
                  if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                  {
                     throw new Exception(Entity.NavigationPropertyDomainContextError);
                  }

                  this.JobId = (Guid)value.Key;
               }
               else
               {
                  this.JobId = default(Guid);
               }

               this.RaisePropertyChanged("Job");
            }
         }
      }

      public JobTaskEntity JobTask
      {
         get
         {
            // Returns the task whose Id equals JobTaskId in this link's context, or null when
            // detached or unset.
            if (this.DomainContext == null || this.JobTaskId == default(Guid))
            {
               return null;
            }

            return this.DomainContext.FindEntityByEntityKey<JobTaskEntity>(new EntityKey(typeof(JobTaskEntity), this.JobTaskId));
         }
         set
         {
            if (this.JobTask != value)
            {
               if (value != null)
               {
                  if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                  {
                     throw new Exception(Entity.NavigationPropertyDomainContextError);
                  }

                  // Only the key is written; the JobTaskId setter raises the notifications for
                  // both tasks.
                  this.JobTaskId = (Guid)value.Key;
               }
               else
               {
                  this.JobTaskId = default(Guid);
               }

               this.RaisePropertyChanged("JobTask");
            }
         }
      }

      public StaffMemberEntity StaffMember
      {
         get
         {
            // StaffCaption in JobTaskEntity reads FullName through this getter; a null here, when
            // detached or unset, ends in that property's catch and gives a null caption.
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
                     throw new Exception(Entity.NavigationPropertyDomainContextError);
                  }

                  this.StaffMemberId = (Guid)value.Key;
               }
               else
               {
                  // Setting null stores the empty Guid and notifies the previous staff member.
                  this.StaffMemberId = default(Guid);
               }

               this.RaisePropertyChanged("StaffMember");
            }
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
         // Raises notifications for all three parents from the stored keys, so the current task,
         // staff member and job each re-read their JobTaskStaffMembers collection.
         this.RaiseParentCollectionChanged(context, this._JobTaskId, typeof(JobTaskEntity), "JobTaskStaffMembers");
         this.RaiseParentCollectionChanged(context, this._StaffMemberId, typeof(StaffMemberEntity), "JobTaskStaffMembers");
         this.RaiseParentCollectionChanged(context, this._JobId, typeof(JobEntity), "JobTaskStaffMembers");
      }

      #endregion
   }
}
