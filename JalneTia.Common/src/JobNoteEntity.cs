/*
 * Defines a job note entity that keeps its owning job in the inherited parent key. It adds a
 * serialized, change-notifying NotifiedStaffMembers string and declares a matching change-set
 * type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    /// <summary>
    /// The Metadata attribute sends validation and display lookups to the nested class, so the Note
    /// rules are declared there and not on an inherited property.
    /// </summary>
    [Metadata(typeof(JobNoteEntity.JobNoteEntityMetadata))]
    public class JobNoteEntity : BaseNoteEntity<JobEntity, JobNoteAttachmentEntity>
    {
		/// <summary>
		/// Metadata Entity
		/// </summary>
		public class JobNoteEntityMetadata
		{
			[EitherValueRequired("NoteAttachments", "NoteValidationMessage")]
			[Description(typeof(AppStrings), "Note")]
			public string Note { get; set; }
		}
	
		/// <summary>
		/// JobId has no field of its own: reads and writes pass straight through to ParentId, so
		/// both names always hold the same Guid.
		/// </summary>
		[JsonProperty]
		[DataMember]		
		public Guid JobId 
		{ 
			get { return ParentId; }
			set { ParentId = value; }
		}
			
        #region NotifiedStaffMembers property

        private string _notifiedStaffMembers;

        [JsonProperty]
        [DataMember]
        public string NotifiedStaffMembers
        {
            get => _notifiedStaffMembers;
            set
            {
                // An equal value returns early, so a no-op assignment raises neither
                // PropertyChanging nor PropertyChanged.
                if (_notifiedStaffMembers == value)
                    return;

                RaisePropertyChanging(nameof(NotifiedStaffMembers));
                _notifiedStaffMembers = value;
                RaisePropertyChanged(nameof(NotifiedStaffMembers));
                OnNotifiedStaffMembersChanged();
            }
        }

        private void OnNotifiedStaffMembersChanged()
        {
        }
        #endregion
    }

    public class JobNoteEntityChangeSet : BaseNoteEntityChangeSet<JobNoteEntity>
    {
    }
}
