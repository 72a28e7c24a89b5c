/*
 * Links one staff member to one job through two foreign keys, with navigation properties that
 * resolve each side through the attached DomainContext. The key setters notify this entity and the
 * JobStaffMembers collection of both the old and new parent. Lifecycle hooks remember an add until
 * it is committed and, on that commit, bump the new-job badge when the linked staff member is the
 * current user. On revert they refresh the job's staff caption. A change-set type pairs current
 * and original copies.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    public class JobStaffMemberEntity : Entity
    {
		#region Primary Key
        
		private Guid _Id;
		[JsonProperty]
		[DataMember]			
		public Guid Id { 
            get { return _Id; }
            set
            {
                if (_Id == value) { return; }
				
				// Once the entity is attached, its key cannot change; only a real change throws,
				// because equal values return first.
				if (DomainContext != null)
				{
					throw new Exception(KeyPropertyChangeError);
				}
            
				RaisePropertyChanging(nameof(Id));
                _Id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }
        #endregion
		
		#region Key
		public override object Key
		{
			get { return this.Id; }
		}
		#endregion
		
		#region Fields

		private Guid _StaffMemberId;
		private Guid _JobId;
		private bool _IsNew;
		/// <summary>
		/// This is set by OnAdded and cleared by the next OnCommitted, so the badge logic runs once
		/// per add.
		/// </summary>
		private bool _isAdded;
		#endregion


		#region Navigation Properties


		public JobEntity Job
		{ 
			get 
			{
				// An empty Guid JobId counts as no job.
				if (DomainContext == null || this.JobId == default(Guid))
					return null;
				return DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
			}
			set 
			{
				if (Job == value)
					return;
				
				if (value != null)
				{
					var entityKey = value.Key;
					// A detached value, a detached link, or a value from a different context
					// throws rather than storing a key that cannot be resolved.
					if (value.DomainContext == null ||
						DomainContext == null ||
						value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}
					else
					{
						this.JobId = (Guid)entityKey;
					}
				}
				else
				{
					this.JobId = default(Guid);
				}

                RaisePropertyChanged(nameof(Job));
				
			}
		}

		public StaffMemberEntity StaffMember
		{ 
			get 
			{
				if (DomainContext == null || this.StaffMemberId == default(Guid))
					return null;
				return DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), this.StaffMemberId));
			}
			set 
			{
				if (StaffMember == value)
					return;
				
				if (value != null)
				{
					var entityKey = value.Key;
					if (value.DomainContext == null ||
						DomainContext == null ||
						value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}
					else
					{
						this.StaffMemberId = (Guid)entityKey;
					}
				}
				else
				{
					this.StaffMemberId = default(Guid);
				}

                RaisePropertyChanged(nameof(StaffMember));
				
			}
		}
		
		#endregion

		#region Parent Collection Notifications

		/// <summary>
		/// Override to raise collection changed notifications for this entity's parent entities.
		/// </summary>
		/// <param name="context"></param>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			// Reads the backing fields directly and names the JobStaffMembers collection on both
			// parent types.
			RaiseParentCollectionChanged(context, _StaffMemberId, typeof(StaffMemberEntity), "JobStaffMembers");
			RaiseParentCollectionChanged(context, _JobId, typeof(JobEntity), "JobStaffMembers");
		}
		#endregion
		
		#region StaffMemberId property

		[JsonProperty]
		[DataMember]		
        public Guid StaffMemberId 
		{
			get { return _StaffMemberId; }
			set
			{
				if (_StaffMemberId == value)
					return;
				
				{
					// The old and new staff members are found before the assignment, so the old
					// parent's collection can still be notified after its key is overwritten.
					var oldParentEntity = DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), this._StaffMemberId);
					var newParentEntity = DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), value);

					RaisePropertyChanging(nameof(StaffMemberId));
					RaisePropertyChanging(nameof(StaffMember));


					oldParentEntity?.RaisePropertyChanging(nameof(StaffMemberEntity.JobStaffMembers));
					newParentEntity?.RaisePropertyChanging(nameof(StaffMemberEntity.JobStaffMembers));

					_StaffMemberId = value;

					RaisePropertyChanged(nameof(StaffMemberId));
					RaisePropertyChanged(nameof(StaffMember));

					oldParentEntity?.RaisePropertyChanged(nameof(StaffMemberEntity.JobStaffMembers));
					newParentEntity?.RaisePropertyChanged(nameof(StaffMemberEntity.JobStaffMembers));
				}
			}
		}
		
        #endregion

		#region JobId property

		[JsonProperty]
		[DataMember]		
        public Guid JobId 
		{
			get { return _JobId; }
			set
			{
				if (_JobId == value)
					return;
				
				{
					var oldParentEntity = DomainContext?.FindEntityByKey(typeof(JobEntity), this._JobId);
					var newParentEntity = DomainContext?.FindEntityByKey(typeof(JobEntity), value);

					RaisePropertyChanging(nameof(JobId));
					RaisePropertyChanging(nameof(Job));


					oldParentEntity?.RaisePropertyChanging(nameof(JobEntity.JobStaffMembers));
					newParentEntity?.RaisePropertyChanging(nameof(JobEntity.JobStaffMembers));

					_JobId = value;

					RaisePropertyChanged(nameof(JobId));
					RaisePropertyChanged(nameof(Job));

					oldParentEntity?.RaisePropertyChanged(nameof(JobEntity.JobStaffMembers));
					newParentEntity?.RaisePropertyChanged(nameof(JobEntity.JobStaffMembers));
				}
			}
		}
		
        #endregion

		#region IsNew property
		
		[JsonProperty]
		[DataMember]		
		public bool IsNew { 
			get { return _IsNew; }
			set
			{
				if (_IsNew == value)
					return;
				
				RaisePropertyChanging(nameof(IsNew));
				_IsNew = value;
                RaisePropertyChanged(nameof(IsNew));
			}
		}
		#endregion
		
		#region EventHandlers
		protected override void OnAdded(DomainContext context)
		{
			// This only marks the add; the badge change waits for OnCommitted.
			_isAdded = true;
		}

		protected override void OnCommitted(DomainContext context)
		{
			// Commits of a link that was not added since the last commit leave the badge alone.
			if (!_isAdded)
				return;

			// The badge rises by one only when the link points to the current user's staff member;
			// links for other staff just clear the flag.
			if (this.StaffMember == AppContext.Current.StaffMember)
				ServiceManager.UserInterfaceService.NewJobBadgeNumber += 1;

			_isAdded = false;
		}

		protected override void OnReverted(DomainContext context)
		{
			// The job's staff caption is refreshed after a revert, and nothing happens when the
			// job does not resolve.
			if (this.Job != null)
			{
				this.Job.RaiseStaffCaptionChanged();
			}
		}
		#endregion
    }

	/// <summary>
	/// Pairs the current and original state of one link; the untyped interface members cast, so an
	/// entity of another type throws InvalidCastException.
	/// </summary>
	public class JobStaffMemberEntityChangeSet : IEntityChangeSet
	{
		#region Strongly Typed Entities


		public JobStaffMemberEntity CurrentEntity { get; set; }

		public JobStaffMemberEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get { return this.CurrentEntity; }
			set { CurrentEntity = (JobStaffMemberEntity)value; }
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get { return this.OriginalEntity; }
			set { OriginalEntity = (JobStaffMemberEntity)value; }
		}
		#endregion
	}    
}
