using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    // ChangeSet entity, cloned from the server domain model entity named "JobTemplateNote"
    [Metadata(typeof(JobTemplateNoteEntityMetadata))]
    public class JobTemplateNoteEntity : BaseNoteEntity<JobTemplateEntity, JobTemplateNoteAttachmentEntity>
    {
        /// <summary>
        /// The template link lives in the base class as ParentId; JobTemplateId only renames it for
        /// serialization.
        /// </summary>
        private string _notifiedStaffMembers;
        [JsonProperty, DataMember]
        public Guid JobTemplateId
        {
            get { return ParentId; }
            set { ParentId = value; }
        }
        [JsonProperty, DataMember]
        public string NotifiedStaffMembers
        {
            get { return _notifiedStaffMembers; }
            set
            {
                if (_notifiedStaffMembers != value)
                {
                    RaisePropertyChanging(nameof(NotifiedStaffMembers));
                    _notifiedStaffMembers = value;
                    RaisePropertyChanged(nameof(NotifiedStaffMembers));

                    OnNotifiedStaffMembersChanged();
                }
            }
        }
        /// <summary>
        /// This hook runs after each change to NotifiedStaffMembers and does nothing here.
        /// </summary>
        private void OnNotifiedStaffMembersChanged()
        {
        }

        // Validation metadata support class, cloned from the server domain model entity named "JobTemplateNote"
        public class JobTemplateNoteEntityMetadata
        {
            /// <summary>
            /// A note is valid when it has either text or at least one attachment; text alone is
            /// not required.
            /// </summary>
            [Description(typeof(AppStrings), nameof(AppStrings.Note)), EitherValueRequired("NoteAttachments", "NoteValidationMessage")]
            public string Note { get; set; }
        }
    }

    // Change set entity, based on the server domain model entity named "JobTemplateNote"
    public class JobTemplateNoteEntityChangeSet : BaseNoteEntityChangeSet<JobTemplateNoteEntity>
    {
    }
}
