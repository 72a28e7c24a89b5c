/*
 * Models the link between a job template and a staff member, holding both foreign keys and an
 * IsNew flag. The key setters raise changing and changed notifications on this entity and on the
 * JobTemplateStaffMembers collections of the old and new parents. The navigation properties
 * resolve those parents through the DomainContext from the stored keys. A navigation property
 * accepts only entities attached to the same context.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    public class JobTemplateStaffMemberEntity : Entity
    {
        private Guid _id;
        private Guid _staffMemberId;
        private Guid _jobTemplateId;
        private bool _isNew;

        /// <summary>
        /// The base entity identifies this link by the Id Guid, boxed as object.
        /// </summary>
        public override object Key
        {
            get { return Id; }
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
                // Assigning the same value does nothing; a real change is rejected once the entity
                // has a DomainContext, so the key stays fixed while attached.
                if (_id != value)
                {
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }

                    this.RaisePropertyChanging("Id");
                    _id = value;
                    this.RaisePropertyChanged("Id");
                }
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
                if (_staffMemberId != value)
                {
                    // The old and new staff members are looked up before the key is overwritten,
                    // since the old key is gone afterwards; when detached, both are null and only
                    // this entity's own notifications go out.
                    var oldParent = this.DomainContext?.FindEntityByKey(typeof (StaffMemberEntity), _staffMemberId);
                    var newParent = this.DomainContext?.FindEntityByKey(typeof (StaffMemberEntity), value);
                    // Changing events for the key, the navigation property and both parents'
                    // JobTemplateStaffMembers come before the store, and matching Changed events
                    // follow it.
                    this.RaisePropertyChanging("StaffMemberId");
                    this.RaisePropertyChanging("StaffMember");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanging("JobTemplateStaffMembers");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanging("JobTemplateStaffMembers");
                    }
                    _staffMemberId = value;
                    this.RaisePropertyChanged("StaffMemberId");
                    this.RaisePropertyChanged("StaffMember");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanged("JobTemplateStaffMembers");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanged("JobTemplateStaffMembers");
                    }
                }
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
                if (_jobTemplateId != value)
                {
                    // Same lookup-before-store pattern for the template, so moving the link
                    // between templates notifies the JobTemplateStaffMembers of both.
                    var oldParent = this.DomainContext?.FindEntityByKey(typeof (JobTemplateEntity), _jobTemplateId);
                    var newParent = this.DomainContext?.FindEntityByKey(typeof (JobTemplateEntity), value);
                    this.RaisePropertyChanging("JobTemplateId");
                    this.RaisePropertyChanging("JobTemplate");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanging("JobTemplateStaffMembers");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanging("JobTemplateStaffMembers");
                    }
                    _jobTemplateId = value;
                    this.RaisePropertyChanged("JobTemplateId");
                    this.RaisePropertyChanged("JobTemplate");
                    if (oldParent != null)
                    {
                        oldParent.RaisePropertyChanged("JobTemplateStaffMembers");
                    }
                    if (newParent != null)
                    {
                        newParent.RaisePropertyChanged("JobTemplateStaffMembers");
                    }
                }
            }
        }
        [JsonProperty]
        [DataMember]
        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                if (_isNew != value)
                {
                    this.RaisePropertyChanging("IsNew");
                    _isNew = value;
                    this.RaisePropertyChanged("IsNew");
                }
            }
        }
        public JobTemplateEntity JobTemplate
        {
            get
            {
                // An unset key (Guid.Empty) or a detached entity yields null without a lookup.
                if (this.DomainContext != null && JobTemplateId != default(Guid))
                {
                    return this.DomainContext.FindEntityByEntityKey<JobTemplateEntity>(new EntityKey(typeof (JobTemplateEntity), JobTemplateId));
                }
                return null;
            }
            set
            {
                if (this.JobTemplate != value)
                {
                    if (value != null)
                    {
                        // The assigned template must belong to this entity's own DomainContext; a
                        // detached template or one from another context throws before the key
                        // changes.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        // The reference is stored only as its key; the JobTemplateId setter raises
                        // the key and parent-collection notifications.
                        JobTemplateId = (Guid)value.Key;
                    }
                    else
                    {
                        // Clearing writes Guid.Empty, which the getter treats as no template.
                        JobTemplateId = default(Guid);
                    }
                    this.RaisePropertyChanged("JobTemplate");
                }
            }
        }
        public StaffMemberEntity StaffMember
        {
            get
            {
                // Same rule as JobTemplate: Guid.Empty or no context gives null.
                if (this.DomainContext != null && StaffMemberId != default(Guid))
                {
                    return this.DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof (StaffMemberEntity), StaffMemberId));
                }
                return null;
            }
            set
            {
                if (this.StaffMember != value)
                {
                    if (value != null)
                    {
                        // Same context check as JobTemplate; clearing with null stores Guid.Empty
                        // in StaffMemberId.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }
                        StaffMemberId = (Guid)value.Key;
                    }
                    else
                    {
                        StaffMemberId = default(Guid);
                    }
                    this.RaisePropertyChanged("StaffMember");
                }
            }
        }
        
        /// <summary>
        /// Raises a JobTemplateStaffMembers change on the staff member and on the template whose
        /// keys are stored, using the supplied context.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _staffMemberId, typeof (StaffMemberEntity), "JobTemplateStaffMembers");
            RaiseParentCollectionChanged(context, _jobTemplateId, typeof (JobTemplateEntity), "JobTemplateStaffMembers");
        }
        
    }
}
