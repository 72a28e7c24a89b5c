/*
 * Represents a file attached to a job note as a change-tracked entity with two parents, the note
 * and its job, along with the matching change-set type. The JobNoteId and JobId setters look up
 * the old and new parents in the DomainContext before storing the key. They bracket the change
 * with Changing and Changed events on this entity and on the parents' NoteAttachments and
 * JobNoteAttachments lists. File bytes assigned to Data are mirrored into DataBase64String, which
 * carries the serialization attributes, and that copy is dropped after a commit. An attachment
 * counts as referenced when TemplateNoteAttachmentId is set.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    public class JobNoteAttachmentEntity : Entity, IAttachmentEntity, IAttachment, IReferencedAttachment
    {
        /// <summary>
        /// This type always reports JobNote.
        /// </summary>
        public DownloadableAttachmentType DownloadableAttachmentType { get { return DownloadableAttachmentType.JobNote; } }
        
        public override object Key
        {
            get { return Id; }
        }
        private Guid _JobNoteId;

        [JsonProperty]
        [DataMember]
        public Guid JobNoteId
        {
            get { return _JobNoteId; }
            set
            {
                if (_JobNoteId == value) { return; }
                // Both parents are resolved before the key is stored, while the old key is still
                // known. Without a DomainContext both are null and only this entity raises events.
                JobNoteEntity oldParent = DomainContext?.FindEntityByKey(typeof(JobNoteEntity), _JobNoteId) as JobNoteEntity;
                JobNoteEntity newParent = DomainContext?.FindEntityByKey(typeof(JobNoteEntity), value) as JobNoteEntity;
                RaisePropertyChanging(nameof(JobNoteId));
                RaisePropertyChanging(nameof(JobNote));
                // The note's list is notified as NoteAttachments here, as is the parent collection
                // refresh below.
                oldParent?.RaisePropertyChanging("NoteAttachments");
                newParent?.RaisePropertyChanging("NoteAttachments");
                _JobNoteId = value;
                RaisePropertyChanged(nameof(JobNoteId));
                RaisePropertyChanged(nameof(JobNote));
                oldParent?.RaisePropertyChanged("NoteAttachments");
                newParent?.RaisePropertyChanged("NoteAttachments");
            }
        }

        private Guid _Id;

        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) { return; }
                // As with other keys, Id is frozen once the entity is attached; reassigning the
                // same value returns before this check.
                if (DomainContext != null)
                {
                    throw new Exception(KeyPropertyChangeError);
                }
                RaisePropertyChanging(nameof(Id));
                _Id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }
        private string _FileName;

        [JsonProperty]
        [DataMember]
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName == value) { return; }
                RaisePropertyChanging(nameof(FileName));
                _FileName = value;
                RaisePropertyChanged(nameof(FileName));
            }
        }
        private DateTime _CreatedOn;

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set
            {
                if (_CreatedOn == value) { return; }
                RaisePropertyChanging(nameof(CreatedOn));
                _CreatedOn = value;
                RaisePropertyChanged(nameof(CreatedOn));
            }
        }

        private string _CreatedBy;

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set
            {
                if (_CreatedBy == value) { return; }
                RaisePropertyChanging(nameof(CreatedBy));
                _CreatedBy = value;
                RaisePropertyChanged(nameof(CreatedBy));
            }
        }

        private int? _FileSize;

        [JsonProperty]
        [DataMember]
        public int? FileSize
        {
            get { return _FileSize; }
            set
            {
                if (_FileSize == value) { return; }
                RaisePropertyChanging(nameof(FileSize));
                _FileSize = value;
                RaisePropertyChanged(nameof(FileSize));
            }
        }

        private Guid? _temporaryAttachmentId;

        [JsonProperty]
        [DataMember]
        public Guid? TemporaryAttachmentId
        {
            get { return _temporaryAttachmentId; }
            set
            {
                if (_temporaryAttachmentId == value) { return; }
                RaisePropertyChanging(nameof(TemporaryAttachmentId));
                _temporaryAttachmentId = value;
                RaisePropertyChanged(nameof(TemporaryAttachmentId));
            }
        }
        private Guid _JobId;

        [JsonProperty]
        [DataMember]
        public Guid JobId
        {
            get { return _JobId; }
            set
            {
                if (_JobId == value) { return; }
                // Same parent bracketing as JobNoteId, applied to the job's JobNoteAttachments
                // list.
                JobEntity oldParent = DomainContext?.FindEntityByKey(typeof(JobEntity), _JobId) as JobEntity;
                JobEntity newParent = DomainContext?.FindEntityByKey(typeof(JobEntity), value) as JobEntity;
                RaisePropertyChanging(nameof(JobId));
                RaisePropertyChanging(nameof(Job));
                oldParent?.RaisePropertyChanging("JobNoteAttachments");
                newParent?.RaisePropertyChanging("JobNoteAttachments");
                _JobId = value;
                RaisePropertyChanged(nameof(JobId));
                RaisePropertyChanged(nameof(Job));
                oldParent?.RaisePropertyChanged("JobNoteAttachments");
                newParent?.RaisePropertyChanged("JobNoteAttachments");
            }
        }
        public JobNoteEntity JobNote
        {
            get
            {
                // Guid.Empty stands for no note, so JobNote is null until JobNoteId is set and the
                // entity is attached.
                return (DomainContext != null && JobNoteId != default(Guid)) ?
                    DomainContext.FindEntityByEntityKey<JobNoteEntity>(
                    new EntityKey(typeof(JobNoteEntity), JobNoteId)) : null;
            }
            set
            {
                if (JobNote == value) { return; }
                if (value != null)
                {
                    // Both entities must share one DomainContext, otherwise linking throws.
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    JobNoteId = (Guid)value.Key;
                }
                else
                {
                    // JobNoteId is a non-nullable Guid, so unlinking writes Guid.Empty, which the
                    // getter reads back as null.
                    JobNoteId = default(Guid);
                }
                RaisePropertyChanged(nameof(JobNote));
            }
        }
        public JobEntity Job
        {
            get
            {
                return (DomainContext != null && JobId != default(Guid)) ?
                    DomainContext.FindEntityByEntityKey<JobEntity>(
                    new EntityKey(typeof(JobEntity), JobId)) : null;
            }
            set
            {
                if (Job == value) { return; }
                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    JobId = (Guid)value.Key;
                }
                else
                {
                    JobId = default(Guid);
                }
                RaisePropertyChanged(nameof(Job));
            }
        }

        /// <summary>
        /// Override hook that re-raises the list change on the note and on the job named by the raw
        /// key fields in the given context.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _JobNoteId, typeof(JobNoteEntity), "NoteAttachments");
            RaiseParentCollectionChanged(context, _JobId, typeof(JobEntity), "JobNoteAttachments");
        }


        /// <summary>
        /// TemporaryPath and AttachmentType carry no JsonProperty or DataMember attributes, unlike
        /// the serialized properties around them.
        /// </summary>
        public string TemporaryPath { get; set; }

        /// <summary>
        /// A plain auto-property, so changes raise no notifications; a non-null value makes
        /// IsReferencedAttachment true.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public Guid? TemplateNoteAttachmentId { get; set; }

        private byte[] _data;

        public byte[] Data
        {
            get { return _data; }
            set
            {
                // The setter has no equality check: every assignment re-encodes the bytes and
                // raises PropertyChanged, with no PropertyChanging. Assigning null clears the
                // base64 copy as well.
                _data = value;
                DataBase64String = value == null ? null : Convert.ToBase64String(value);
                RaisePropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// Starts as true unless it is assigned or deserialized otherwise.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public bool PreviewAvailable { get; set; } = true;

        /// <summary>
        /// A plain auto-property with no notifications; the Data setter fills it, and OnCommitted
        /// clears it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string DataBase64String { get; set; }

        protected override void OnCommitted(DomainContext context)
        {
            // Only the base64 copy is dropped; _data is kept, so Data still returns the bytes
            // while this stays null until Data is assigned again.
            DataBase64String = null;
        }

        public Type AttachmentType { get; set; }

        public bool IsReferencedAttachment => TemplateNoteAttachmentId != null;
    }
    
    /// <summary>
    /// Typed pair of the current and original JobNoteAttachmentEntity. The explicit Entity members
    /// cast on set, so assigning another entity type throws InvalidCastException.
    /// </summary>
    public class JobNoteAttachmentEntityChangeSet : IEntityChangeSet
    {
        public JobNoteAttachmentEntity CurrentEntity { get; set; }

        public JobNoteAttachmentEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return CurrentEntity; }
            set { CurrentEntity = (JobNoteAttachmentEntity) value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return OriginalEntity; }
            set { OriginalEntity = (JobNoteAttachmentEntity) value; }
        }
    }
}
