/*
 * Holds a file attached to a job template note as a change-tracked entity, linked both to the note
 * and to its job template, along with a change set of its current and original copies. Each key
 * setter notifies the old and new note's NoteAttachments collection, or the old and new template's
 * JobTemplateNoteAttachments collection, around the change. The file bytes are kept in Data, which
 * is not serialized. Setting Data fills DataBase64String, which is serialized, and OnCommitted
 * clears that string again.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
	// ChangeSet entity, cloned from the server domain model entity named "JobTemplateNoteAttachment"
	public class JobTemplateNoteAttachmentEntity : Entity, IAttachmentEntity
	{
		private Guid _jobTemplateNoteId;
		private Guid _id;
		private string _fileName;
		private DateTime _createdOn;
		private string _createdBy;
		private int? _fileSize;
		private Guid _jobTemplateId;
		private Byte[] _data;

		/// <summary>
		/// Fixed to JobTemplateNote for every instance, so callers can tell which kind of owner the
		/// downloaded attachment belongs to.
		/// </summary>
		public DownloadableAttachmentType DownloadableAttachmentType => DownloadableAttachmentType.JobTemplateNote;

		public override object Key
		{
			get { return Id; }
		}

		[JsonProperty, DataMember]
		public Guid JobTemplateNoteId
		{
			get { return _jobTemplateNoteId; }
			set
			{
				if (_jobTemplateNoteId != value)
				{
					// The note entities are resolved before the id changes, so both the previous
					// note and the new note get collection notifications.
					var oldEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateNoteEntity), _jobTemplateNoteId);
					var newEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateNoteEntity), value);
					RaisePropertyChanging(nameof(JobTemplateNoteId));
					RaisePropertyChanging(nameof(JobTemplateNote));
					oldEntity?.RaisePropertyChanging("NoteAttachments");
					newEntity?.RaisePropertyChanging("NoteAttachments");
					_jobTemplateNoteId = value;
					RaisePropertyChanged(nameof(JobTemplateNoteId));
					RaisePropertyChanged(nameof(JobTemplateNote));
					oldEntity?.RaisePropertyChanged("NoteAttachments");
					newEntity?.RaisePropertyChanged("NoteAttachments");
				}
			}
		}

		[JsonProperty, DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					// As with other keys, the Id can't change while the entity is attached to a
					// DomainContext.
					if (DomainContext != null) throw new Exception(KeyPropertyChangeError);
					RaisePropertyChanging(nameof(Id));
					_id = value;
					RaisePropertyChanged(nameof(Id));
				}
			}
		}

		[JsonProperty, DataMember]
		public string FileName
		{
			get { return _fileName; }
			set
			{
				if (_fileName != value)
				{
					RaisePropertyChanging(nameof(FileName));
					_fileName = value;
					RaisePropertyChanged(nameof(FileName));
				}
			}
		}

		[JsonProperty, DataMember]
		public DateTime CreatedOn
		{
			get { return _createdOn; }
			set
			{
				if (_createdOn != value)
				{
					RaisePropertyChanging(nameof(CreatedOn));
					_createdOn = value;
					RaisePropertyChanged(nameof(CreatedOn));
				}
			}
		}

		[JsonProperty, DataMember]
		public string CreatedBy
		{
			get { return _createdBy; }
			set
			{
				if (_createdBy != value)
				{
					RaisePropertyChanging(nameof(CreatedBy));
					_createdBy = value;
					RaisePropertyChanged(nameof(CreatedBy));
				}
			}
		}

		[JsonProperty, DataMember]
		public int? FileSize
		{
			get { return _fileSize; }
			set
			{
				if (_fileSize != value)
				{
					RaisePropertyChanging(nameof(FileSize));
					_fileSize = value;
					RaisePropertyChanged(nameof(FileSize));
				}
			}
		}

		[JsonProperty, DataMember]
		public Guid JobTemplateId
		{
			get { return _jobTemplateId; }
			set
			{
				if (_jobTemplateId != value)
				{
					var oldEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), _jobTemplateId);
					var newEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), value);
					RaisePropertyChanging(nameof(JobTemplateId));
					RaisePropertyChanging(nameof(JobTemplate));
					oldEntity?.RaisePropertyChanging("JobTemplateNoteAttachments");
					newEntity?.RaisePropertyChanging("JobTemplateNoteAttachments");
					_jobTemplateId = value;
					RaisePropertyChanged(nameof(JobTemplateId));
					RaisePropertyChanged(nameof(JobTemplate));
					oldEntity?.RaisePropertyChanged("JobTemplateNoteAttachments");
					newEntity?.RaisePropertyChanged("JobTemplateNoteAttachments");
				}
			}
		}

		public JobTemplateNoteEntity JobTemplateNote
		{
			get
			{
				// Returns null when the entity is detached or the note id is Guid.Empty.
				if (DomainContext == null || JobTemplateNoteId == default(Guid)) return null;
				return DomainContext.FindEntityByEntityKey<JobTemplateNoteEntity>(
					new EntityKey(typeof(JobTemplateNoteEntity), JobTemplateNoteId));
			}
			set
			{
				if (JobTemplateNote != value)
				{
					if (value != null)
					{
						// The note must belong to this entity's DomainContext, or the assignment
						// throws. Setting null resets the id to Guid.Empty.
						if (value.DomainContext == null || DomainContext == null
							|| value.DomainContext != DomainContext)
						{
							throw new Exception(NavigationPropertyDomainContextError);
						}
						JobTemplateNoteId = (Guid)value.Key;
					}
					else
					{
						JobTemplateNoteId = default(Guid);
					}
					RaisePropertyChanged(nameof(JobTemplateNote));
				}
			}
		}

		public JobTemplateEntity JobTemplate
		{
			get
			{
				if (DomainContext == null || JobTemplateId == default(Guid)) return null;
				return DomainContext.FindEntityByEntityKey<JobTemplateEntity>(
					new EntityKey(typeof(JobTemplateEntity), JobTemplateId));
			}
			set
			{
				if (JobTemplate != value)
				{
					if (value != null)
					{
						if (value.DomainContext == null || DomainContext == null
							|| value.DomainContext != DomainContext)
						{
							throw new Exception(NavigationPropertyDomainContextError);
						}
						JobTemplateId = (Guid)value.Key;
					}
					else
					{
						JobTemplateId = default(Guid);
					}
					RaisePropertyChanged(nameof(JobTemplate));
				}
			}
		}


		/// <summary>
		/// Raises change notifications on both parent collections, using the property names the key
		/// setters use.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			RaiseParentCollectionChanged(context, _jobTemplateNoteId, typeof(JobTemplateNoteEntity), "NoteAttachments");
			RaiseParentCollectionChanged(context, _jobTemplateId, typeof(JobTemplateEntity), "JobTemplateNoteAttachments");
		}
		/// <summary>
		/// Not serialized and not read anywhere in this class.
		/// </summary>
		public string TemporaryPath { get; set; }

		public Byte[] Data
		{
			get { return _data; }
			set
			{
				// This setter has no equality check and raises no changing notification, so every
				// assignment re-encodes the bytes and raises the Data changed notification.
				// Setting null also clears the base64 copy.
				_data = value;
				DataBase64String = value == null ? null : Convert.ToBase64String(value);
				RaisePropertyChanged(nameof(Data));
			}
		}

		[JsonProperty, DataMember]
		public string DataBase64String { get; set; }

		/// <summary>
		/// After a commit the base64 payload is dropped, so later serialization no longer carries
		/// the file bytes, while _data stays in memory.
		/// </summary>
		protected override void OnCommitted(DomainContext context)
		{
			DataBase64String = null;
		}

		/// <summary>
		/// Serialized, and true unless it is set otherwise.
		/// </summary>
		[JsonProperty, DataMember]
		public bool PreviewAvailable { get; set; } = true;
	}

	// Change set entity, based on the server domain model entity named "JobTemplateNoteAttachment"
	public class JobTemplateNoteAttachmentEntityChangeSet : IEntityChangeSet
	{
		/// <summary>
		/// As in the other change sets, the interface setters cast the value, and an entity of
		/// another type causes InvalidCastException.
		/// </summary>
		public JobTemplateNoteAttachmentEntity CurrentEntity { get; set; }
		public JobTemplateNoteAttachmentEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get { return CurrentEntity; }
			set { CurrentEntity = (JobTemplateNoteAttachmentEntity) value; }
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get { return OriginalEntity; }
			set { OriginalEntity = (JobTemplateNoteAttachmentEntity) value; }
		}
	}
}
