/*
 * Models a file attached to an estimate note as a change-tracked entity held in a DomainContext.
 * Most persisted setters skip equal values and wrap the assignment in changing and changed
 * notifications. The two foreign-key setters also notify the old and the new parent, so the
 * collections on each side refresh. Data has no serialization attributes, so its bytes are copied
 * into a base64 string that travels instead and is cleared on commit. The navigation properties
 * find their parents by key through the shared context, and they require both entities to be in
 * that same context.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
	public class EstimateNoteAttachmentEntity : Entity, IAttachment, IReferencedAttachment, IAttachmentEntity
	{
		#region Path

		/// <summary>
		/// Raw bytes behind Data; the Data setter is the only place here that writes it, and it
		/// keeps DataBase64String in step.
		/// </summary>
		private byte[] _data;
		private Guid _EstimateNoteId;
		private Guid _Id;
		private string _FileName;
		private DateTime _CreatedOn;
		private string _CreatedBy;
		private int? _FileSize;
		private Guid _EstimateId;

		/// <summary>
		/// Required by IAttchment interface.
		/// </summary>
		public string TemporaryPath { get; set; }

		/// <summary>
		/// A value here makes the attachment a reference to a template note attachment, as
		/// IsReferencedAttachment shows. Unlike the properties with backing fields, it raises no
		/// change notifications.
		/// </summary>
		[DataMember]
		[JsonProperty]
		public Guid? TemplateNoteAttachmentId { get; set; }


		/// <summary>
		/// Setting Data also fills the serialized base64 copy, so the bytes travel in JSON. Null
		/// clears both.
		/// </summary>
		public byte[] Data
        {
            get
            {
                return _data;
            }
            // Unlike the other setters, there is no equality check and no changing event, so
            // assigning the same array again re-encodes it and still raises Data changed.
            set
            {
                _data = value;
                // For example, bytes {1,2,3} become "AQID".
                DataBase64String = value == null ? null : Convert.ToBase64String(value);
                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// A plain auto-property with no notifications. It is filled by the Data setter and is the
        /// serialized form of the content.
        /// </summary>
        [DataMember]
        [JsonProperty]
        public string DataBase64String { get; set; }

		/// <summary>
		/// After a commit the base64 copy is dropped, so it is sent only once. Data itself is kept.
		/// </summary>
		protected override void OnCommitted(DomainContext context)
		{
            DataBase64String = null;
        }

		/// <summary>
		/// The type of attachment that is being saved to a note, is used to recreate an instance.
		/// </summary>
		public Type AttachmentType { get; set; }

		/// <summary>
		/// An attachment is a reference when it points at a template note attachment rather than
		/// holding its own file.
		/// </summary>
		public bool IsReferencedAttachment => TemplateNoteAttachmentId.HasValue;

		public DownloadableAttachmentType DownloadableAttachmentType => DownloadableAttachmentType.EstimateNote;

		public override object Key => Id;

		#region Estimate Note Id

		[DataMember]
		[JsonProperty]
		public Guid EstimateNoteId
		{
			get { return _EstimateNoteId; }

			set
			{
				if (_EstimateNoteId == value)
				{
					return;
				}
				// Null-conditional lookups let this run on a detached entity, where there is no
				// parent to notify.
				var previousEstimateNoteEntity = this.DomainContext?.FindEntityByKey(typeof(EstimateNoteEntity), this._EstimateNoteId);
				var currentEstimateNoteEntity = this.DomainContext?.FindEntityByKey(typeof(EstimateNoteEntity), value);

				// Changing events fire before the assignment and changed events fire after it, for
				// this entity and for both notes, so listeners see the old value first.
				RaisePropertyChanging("EstimateNoteId");
				RaisePropertyChanging("EstimateNote");
				previousEstimateNoteEntity?.RaisePropertyChanging("NoteAttachments");
				currentEstimateNoteEntity?.RaisePropertyChanging("NoteAttachments");

				this._EstimateNoteId = value;

				RaisePropertyChanged("EstimateNoteId");
				RaisePropertyChanged("EstimateNote");
				previousEstimateNoteEntity?.RaisePropertyChanged("NoteAttachments");
				// Returning early here skips nothing, since it is the last step.
				if (currentEstimateNoteEntity == null)
					return;
				currentEstimateNoteEntity.RaisePropertyChanged("NoteAttachments");
			}
		}

		#endregion

		#region Id

		[DataMember]
		[JsonProperty]
		public Guid Id
		{
			get { return this._Id; }

			set
			{
				if (_Id == value) { return; }

				// Id is the entity key. A detached entity may take any value, but once it is in a
				// DomainContext any change throws, because lookups in that context find entities
				// by key.
				if (DomainContext != null)
				{
					throw new Exception(Entity.KeyPropertyChangeError);
				}
				RaisePropertyChanging("Id");
				this._Id = value;
				RaisePropertyChanged("Id");
			}
		}

		#endregion

		#region FileName

		[DataMember]
		[JsonProperty]
		public string FileName
		{
			get { return this._FileName; }

			set
			{
				if (_FileName == value) { return; }
				RaisePropertyChanging("FileName");
				this._FileName = value;
				RaisePropertyChanged("FileName");
			}
		}

		#endregion

		#region CreatedOn

		[DataMember]
		[JsonProperty]
		public DateTime CreatedOn
		{
			get { return this._CreatedOn; }

			set
			{
				if (_CreatedOn == value) { return; }
				RaisePropertyChanging("CreatedOn");
				this._CreatedOn = value;
				RaisePropertyChanged("CreatedOn");
			}
		}

		#endregion

		#region CreatedBy

		[DataMember]
		[JsonProperty]
		public string CreatedBy
		{
			get { return this._CreatedBy; }

			set
			{
				if (_CreatedBy == value) { return; }
				RaisePropertyChanging("CreatedBy");
				this._CreatedBy = value;
				RaisePropertyChanged("CreatedBy");
			}
		}

		#endregion

		#region FileSize

		[DataMember]
		[JsonProperty]
		public int? FileSize
		{
			get { return this._FileSize; }

			set
			{
				// FileSize is nullable, and two nulls compare equal, so setting null again raises
				// nothing.
				if (_FileSize == value) { return; }
				RaisePropertyChanging("FileSize");
				this._FileSize = value;
				RaisePropertyChanged("FileSize");
			}
		}

		#endregion

		#region Estimate Id

		[DataMember]
		[JsonProperty]
		public Guid EstimateId
		{
			get { return _EstimateId; }

			set
			{
				if (_EstimateId == value) { return; }
				// Both estimates are looked up before the field changes, because after the
				// assignment the old key is gone. With no DomainContext both are null, and only
				// this entity's own events fire.
				var oldEstimateEntity = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), this._EstimateId) : null;
				var newEstimateEntity = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), value) : null;
				RaisePropertyChanging("EstimateId");
				RaisePropertyChanging("Estimate");
				if (oldEstimateEntity != null)
				{
					// Each estimate is told that its EstimateNoteAttachments list is changing, so
					// lists bound to either side refresh.
					oldEstimateEntity.RaisePropertyChanging("EstimateNoteAttachments");
				}
				if (newEstimateEntity != null)
				{
					newEstimateEntity.RaisePropertyChanging("EstimateNoteAttachments");
				}
				this._EstimateId = value;
				RaisePropertyChanged("EstimateId");
				RaisePropertyChanged("Estimate");
				if (oldEstimateEntity != null)
				{
					oldEstimateEntity.RaisePropertyChanged("EstimateNoteAttachments");
				}
				if (newEstimateEntity != null)
				{
					newEstimateEntity.RaisePropertyChanged("EstimateNoteAttachments");
				}
			}
		}

		#endregion

		public EstimateEntity Estimate
		{
			get
			{
				// An empty Guid is read as no estimate, so no lookup is made and null is returned.
				// A detached attachment also yields null.
				if (this.DomainContext == null || EstimateId == default(Guid))
					return null;

				return this.DomainContext.FindEntityByEntityKey<EstimateEntity>(new EntityKey(typeof(EstimateEntity), EstimateId));
			}

			set
			{
				// The comparison uses the current lookup, so on a detached entity Estimate is null
				// and assigning null returns here without touching EstimateId.
				if (Estimate == value)
				{
					return;
				}
				if (value != null)
				{
					// The new estimate must be in this attachment's own DomainContext, and a
					// detached entity on either side throws.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					EstimateId = (Guid)value.Key;
				}
				else
				{
					// Clearing stores the empty Guid, which the getter reads as no parent.
					EstimateId = default(Guid);
				}

				RaisePropertyChanged("Estimate");
			}
		}
		/// <summary>
		/// Works like Estimate but over EstimateNoteId, so setting it runs the NoteAttachments
		/// notifications on both notes through the EstimateNoteId setter.
		/// </summary>
		public EstimateNoteEntity EstimateNote
		{
			get
			{
				if (this.DomainContext == null || EstimateNoteId == default(Guid))
					return null;

				return this.DomainContext.FindEntityByEntityKey<EstimateNoteEntity>(new EntityKey(typeof(EstimateNoteEntity), EstimateNoteId));
			}

			set
			{
				if (EstimateNote == value)
				{
					return;
				}
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					EstimateNoteId = (Guid)value.Key;
				}
				else
				{
					EstimateNoteId = default(Guid);
				}

				RaisePropertyChanged("EstimateNote");
			}
		}

		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			// Notifies both parents, because the attachment belongs to a note and to the estimate.
			RaiseParentCollectionChanged(context, _EstimateNoteId, typeof(EstimateNoteEntity), "NoteAttachments");
			RaiseParentCollectionChanged(context, _EstimateId, typeof(EstimateEntity), "EstimateNoteAttachments");
		}

		#region PreviewAvailable

		/// <summary>
		/// Defaults to true for a new instance, and like the other auto-properties here it raises
		/// no change notifications.
		/// </summary>
		[DataMember]
		[JsonProperty]
		public bool PreviewAvailable { get; set; } = true;

		#endregion

		#endregion
	}
}
