/*
 * Defines the link entity that assigns a staff member to a job template task. It has its own Guid
 * key plus three foreign keys: task, staff member and job template. Each foreign-key setter looks
 * up the old and new parent in the DomainContext. It then raises Changing on itself and on both
 * parents' JobTemplateTaskStaffMembers before storing, and Changed afterwards. The navigation
 * properties resolve parents by key through the context on every read, and when assigned they
 * store only the key, so the parent must share this entity's context. A change-set class exposes a
 * typed current and original pair through IEntityChangeSet.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    public class JobTemplateTaskStaffMemberEntity : Entity
    {
        /// <summary>
        /// Key of the owning task. JobTemplateTaskEntity.JobTemplateTaskStaffMembers selects links
        /// by this value.
        /// </summary>
        private Guid _jobTemplateTaskId;
        private Guid _id;
        private Guid _staffMemberId;
        /// <summary>
        /// Set independently of the owning task's JobTemplateId; nothing in this class derives one
        /// from the other.
        /// </summary>
        private Guid _jobTemplateId;

        /// <summary>
        /// Returns the boxed _id, the identity used for EntityKey lookups of this link.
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
        public Guid JobTemplateTaskId
        {
            get
            {
                return _jobTemplateTaskId;
            }
            set
            {
                if (_jobTemplateTaskId == value)
                {
                    return;
                }
                // Parents are resolved before the store because the old key is lost afterwards.
                // When detached, both are null and only this entity's events fire.
                Entity oldParent = DomainContext?.FindEntityByKey(typeof(JobTemplateTaskEntity), _jobTemplateTaskId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(JobTemplateTaskEntity), value);
                RaisePropertyChanging("JobTemplateTaskId");
                RaisePropertyChanging("JobTemplateTask");
                // Both the task losing the link and the task gaining it refresh
                // JobTemplateTaskStaffMembers. Their StaffCaption is not re-raised by this setter.
                oldParent?.RaisePropertyChanging("JobTemplateTaskStaffMembers");
                newParent?.RaisePropertyChanging("JobTemplateTaskStaffMembers");
                _jobTemplateTaskId = value;
                RaisePropertyChanged("JobTemplateTaskId");
                RaisePropertyChanged("JobTemplateTask");
                oldParent?.RaisePropertyChanged("JobTemplateTaskStaffMembers");
                newParent?.RaisePropertyChanged("JobTemplateTaskStaffMembers");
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
                if (_id == value)
                {
                    return;
                }
                // The key may only change while detached. An attached link throws with
                // Entity.KeyPropertyChangeError.
                if (DomainContext != null)
                {
                    throw new Exception(Entity.KeyPropertyChangeError);
                }
                RaisePropertyChanging("Id");
                _id = value;
                RaisePropertyChanged("Id");
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid StaffMemberId
        {
            get
            {
                return _staffMemberId;
            }
            set
            {
                if (_staffMemberId == value)
                {
                    return;
                }
                // Same before-and-after notification sequence against StaffMemberEntity parents,
                // so both the old and new staff member refresh their link collections.
                Entity oldParent = DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), _staffMemberId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), value);
                RaisePropertyChanging("StaffMemberId");
                RaisePropertyChanging("StaffMember");
                oldParent?.RaisePropertyChanging("JobTemplateTaskStaffMembers");
                newParent?.RaisePropertyChanging("JobTemplateTaskStaffMembers");
                _staffMemberId = value;
                RaisePropertyChanged("StaffMemberId");
                RaisePropertyChanged("StaffMember");
                oldParent?.RaisePropertyChanged("JobTemplateTaskStaffMembers");
                newParent?.RaisePropertyChanged("JobTemplateTaskStaffMembers");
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
                // Same sequence against JobTemplateEntity parents, notifying their
                // JobTemplateTaskStaffMembers collection.
                Entity oldParent = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), _jobTemplateId);
                Entity newParent = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), value);
                RaisePropertyChanging("JobTemplateId");
                RaisePropertyChanging("JobTemplate");
                oldParent?.RaisePropertyChanging("JobTemplateTaskStaffMembers");
                newParent?.RaisePropertyChanging("JobTemplateTaskStaffMembers");
                _jobTemplateId = value;
                RaisePropertyChanged("JobTemplateId");
                RaisePropertyChanged("JobTemplate");
                oldParent?.RaisePropertyChanged("JobTemplateTaskStaffMembers");
                newParent?.RaisePropertyChanged("JobTemplateTaskStaffMembers");
            }
        }

        public JobTemplateEntity JobTemplate
        {
            get
            {
                // Null when detached or unset. Otherwise the parent is resolved from the context
                // on every read, so nothing is cached here.
                if (DomainContext == null || JobTemplateId == Guid.Empty)
                {
                    return null;
                }
                return DomainContext.FindEntityByEntityKey<JobTemplateEntity>(new EntityKey(typeof(JobTemplateEntity), JobTemplateId));
            }
            set
            {
                // Compares with the resolved instance, so assigning null when nothing resolves
                // does nothing.
                if (ReferenceEquals(JobTemplate, value))
                {
                    return;
                }
                if (value != null)
                {
                    // The stored key is resolved through this entity's context, so both must share
                    // the same DomainContext instance.
                    if (value.DomainContext == null || DomainContext == null || !ReferenceEquals(value.DomainContext, DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }
                    // Storing through JobTemplateId makes that setter raise the parent
                    // notifications.
                    JobTemplateId = (Guid)value.Key;
                }
                else
                {
                    JobTemplateId = Guid.Empty;
                }
                RaisePropertyChanged("JobTemplate");
            }
        }

        public JobTemplateTaskEntity JobTemplateTask
        {
            get
            {
                // Returns null without a lookup when detached or when the task key is Guid.Empty.
                if (DomainContext == null || JobTemplateTaskId == Guid.Empty)
                {
                    return null;
                }
                return DomainContext.FindEntityByEntityKey<JobTemplateTaskEntity>(new EntityKey(typeof(JobTemplateTaskEntity), JobTemplateTaskId));
            }
            set
            {
                if (ReferenceEquals(JobTemplateTask, value))
                {
                    return;
                }
                if (value != null)
                {
                    // Both entities must share the same DomainContext instance, or the assignment
                    // throws NavigationPropertyDomainContextError.
                    if (value.DomainContext == null || DomainContext == null || !ReferenceEquals(value.DomainContext, DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }
                    // Routing through JobTemplateTaskId notifies both the old and new task's staff
                    // collections.
                    JobTemplateTaskId = (Guid)value.Key;
                }
                else
                {
                    // Null unlinks the task by storing Guid.Empty.
                    JobTemplateTaskId = Guid.Empty;
                }
                RaisePropertyChanged("JobTemplateTask");
            }
        }

        public StaffMemberEntity StaffMember
        {
            get
            {
                // Returns null without a lookup when detached or when the staff key is Guid.Empty.
                if (DomainContext == null || StaffMemberId == Guid.Empty)
                {
                    return null;
                }
                return DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), StaffMemberId));
            }
            set
            {
                if (ReferenceEquals(StaffMember, value))
                {
                    return;
                }
                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || !ReferenceEquals(value.DomainContext, DomainContext))
                    {
                        throw new Exception(Entity.NavigationPropertyDomainContextError);
                    }
                    // Storing through StaffMemberId notifies both the old and new staff member's
                    // link collections.
                    StaffMemberId = (Guid)value.Key;
                }
                else
                {
                    // Null unlinks the staff member by storing Guid.Empty.
                    StaffMemberId = Guid.Empty;
                }
                RaisePropertyChanged("StaffMember");
            }
        }

        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // One link sits in three parent collections, so each parent type is notified using its
            // stored key field.
            RaiseParentCollectionChanged(context, _jobTemplateTaskId, typeof(JobTemplateTaskEntity), "JobTemplateTaskStaffMembers");
            RaiseParentCollectionChanged(context, _staffMemberId, typeof(StaffMemberEntity), "JobTemplateTaskStaffMembers");
            RaiseParentCollectionChanged(context, _jobTemplateId, typeof(JobTemplateEntity), "JobTemplateTaskStaffMembers");
        }
    }

    /// <summary>
    /// Typed pair of current and original link states. The explicit interface setters cast to
    /// JobTemplateTaskStaffMemberEntity, so passing any other Entity subtype throws
    /// InvalidCastException.
    /// </summary>
    public class JobTemplateTaskStaffMemberEntityChangeSet : IEntityChangeSet
    {
        public JobTemplateTaskStaffMemberEntity CurrentEntity { get; set; }

        public JobTemplateTaskStaffMemberEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                CurrentEntity = (JobTemplateTaskStaffMemberEntity)value;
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
                OriginalEntity = (JobTemplateTaskStaffMemberEntity)value;
            }
        }
    }
}
