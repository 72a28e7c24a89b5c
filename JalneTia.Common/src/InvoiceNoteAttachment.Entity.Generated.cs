/*
 * Models a file attached to an invoice note, keyed by its own Guid and linked by two foreign keys,
 * InvoiceNoteId and InvoiceId, to a note and to an invoice. Each key setter looks up the old and
 * new parent in the entity's DomainContext and raises changing and changed notices on itself and
 * on both parents' attachment collections. The Invoice and InvoiceNote navigation properties
 * resolve those keys through the same context and write them back through the key setters. File
 * bytes are held as Data with a Base64 copy for serialization, and a typed change set wraps the
 * current and original versions.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace JalneTia
{
	public class InvoiceNoteAttachmentEntity : Entity, IAttachmentEntity, IAttachment, IReferencedAttachment
	{
		public DownloadableAttachmentType DownloadableAttachmentType { get { return DownloadableAttachmentType.InvoiceNote; } }

		public override object Key { get { return this.Id; } }

		private System.Guid _InvoiceNoteId;

		[JsonProperty]
		[DataMember]
		public System.Guid InvoiceNoteId
		{
			get { return this._InvoiceNoteId; }
			set
			{
				// Equal values return before any lookup or notification, so reassigning the same
				// id does nothing.
				if (this._InvoiceNoteId == value) return;
				// Both parents are resolved before the field changes, because once _InvoiceNoteId
				// is overwritten the old parent can no longer be found; with no DomainContext both
				// stay null and only this entity is notified.
				var oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoiceNoteEntity), this._InvoiceNoteId) : null;
				var newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoiceNoteEntity), value) : null;
				this.RaisePropertyChanging("InvoiceNoteId");
				this.RaisePropertyChanging("InvoiceNote");
				if (oldParent != null) oldParent.RaisePropertyChanging("NoteAttachments");
				if (newParent != null) newParent.RaisePropertyChanging("NoteAttachments");
				// All changing notices go out before the write and all changed notices after it,
				// for the id, the navigation property and each parent's NoteAttachments.
				this._InvoiceNoteId = value;
				this.RaisePropertyChanged("InvoiceNoteId");
				this.RaisePropertyChanged("InvoiceNote");
				if (oldParent != null) oldParent.RaisePropertyChanged("NoteAttachments");
				if (newParent != null) newParent.RaisePropertyChanged("NoteAttachments");
			}
		}

		private System.Guid _Id;

		[JsonProperty]
		[DataMember]
		public System.Guid Id
		{
			get { return this._Id; }
			set
			{
				if (this._Id == value) return;
				// The key is fixed once the entity belongs to a DomainContext, so assign Id before
				// the entity is added; otherwise this throws with KeyPropertyChangeError.
				if (this.DomainContext != null)
					throw new System.Exception(Entity.KeyPropertyChangeError);
				this.RaisePropertyChanging("Id");
				this._Id = value;
				this.RaisePropertyChanged("Id");
			}
		}

		private string _FileName;

		[JsonProperty]
		[DataMember]
		public string FileName
		{
			get { return this._FileName; }
			set
			{
				if (this._FileName == value) return;
				this.RaisePropertyChanging("FileName");
				this._FileName = value;
				this.RaisePropertyChanged("FileName");
			}
		}

		private System.DateTime _CreatedOn;

		[JsonProperty]
		[DataMember]
		public System.DateTime CreatedOn
		{
			get { return this._CreatedOn; }
			set
			{
				if (this._CreatedOn == value) return;
				this.RaisePropertyChanging("CreatedOn");
				this._CreatedOn = value;
				this.RaisePropertyChanged("CreatedOn");
			}
		}

		private string _CreatedBy;

		[JsonProperty]
		[DataMember]
		public string CreatedBy
		{
			get { return this._CreatedBy; }
			set
			{
				if (this._CreatedBy == value) return;
				this.RaisePropertyChanging("CreatedBy");
				this._CreatedBy = value;
				this.RaisePropertyChanged("CreatedBy");
			}
		}

		private Nullable<int> _FileSize;

		[JsonProperty]
		[DataMember]
		public Nullable<int> FileSize
		{
			get { return this._FileSize; }
			set
			{
				if (this._FileSize == value) return;
				this.RaisePropertyChanging("FileSize");
				this._FileSize = value;
				this.RaisePropertyChanged("FileSize");
			}
		}

		private System.Guid _InvoiceId;

		[JsonProperty]
		[DataMember]
		public System.Guid InvoiceId
		{
			get { return this._InvoiceId; }
			set
			{
				if (this._InvoiceId == value) return;
				// Same pattern as InvoiceNoteId, but the parents are InvoiceEntity instances and
				// their InvoiceNoteAttachments collection is notified.
				var oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), this._InvoiceId) : null;
				var newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), value) : null;
				this.RaisePropertyChanging("InvoiceId");
				this.RaisePropertyChanging("Invoice");
				if (oldParent != null) oldParent.RaisePropertyChanging("InvoiceNoteAttachments");
				if (newParent != null) newParent.RaisePropertyChanging("InvoiceNoteAttachments");
				this._InvoiceId = value;
				this.RaisePropertyChanged("InvoiceId");
				this.RaisePropertyChanged("Invoice");
				if (oldParent != null) oldParent.RaisePropertyChanged("InvoiceNoteAttachments");
				if (newParent != null) newParent.RaisePropertyChanged("InvoiceNoteAttachments");
			}
		}

		public InvoiceEntity Invoice
		{
			get
			{
				// Returns null when detached or when InvoiceId is Guid.Empty, which is how an
				// unset link is stored.
				if (this.DomainContext == null || this.InvoiceId == default(System.Guid)) return null;
				return this.DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), this.InvoiceId));
			}
			set
			{
				if (this.Invoice == value) return;
				if (value != null)
				{
					// A non-null invoice must share this entity's DomainContext, and both must
					// have one; the link is then written through InvoiceId so that its setter
					// raises all key and parent notices. Null clears the key to Guid.Empty.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					this.InvoiceId = (System.Guid)value.Key;
				}
				else
					this.InvoiceId = default(System.Guid);
				this.RaisePropertyChanged("Invoice");
			}
		}

		public InvoiceNoteEntity InvoiceNote
		{
			get
			{
				if (this.DomainContext == null || this.InvoiceNoteId == default(System.Guid)) return null;
				return this.DomainContext.FindEntityByEntityKey<InvoiceNoteEntity>(new EntityKey(typeof(InvoiceNoteEntity), this.InvoiceNoteId));
			}
			set
			{
				// Same rules as Invoice: the note must live in the same DomainContext, and null
				// resets InvoiceNoteId to Guid.Empty.
				if (this.InvoiceNote == value) return;
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					this.InvoiceNoteId = (System.Guid)value.Key;
				}
				else
					this.InvoiceNoteId = default(System.Guid);
				this.RaisePropertyChanged("InvoiceNote");
			}
		}
		/// <summary>
		/// Notifies each parent type, found by the current foreign key, that its attachment
		/// collection changed; the note's collection is NoteAttachments and the invoice's is
		/// InvoiceNoteAttachments.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{

			RaiseParentCollectionChanged(context, this._InvoiceNoteId, typeof(InvoiceNoteEntity), "NoteAttachments");
			RaiseParentCollectionChanged(context, this._InvoiceId, typeof(InvoiceEntity), "InvoiceNoteAttachments");
		}
		public string TemporaryPath { get; set; }

		[JsonProperty]
		[DataMember]
		public Guid? TemplateNoteAttachmentId { get; set; }

		private byte[] _data;
		public byte[] Data
		{
			get { return this._data; }
			set
			{
				// Setting Data also refreshes the Base64 copy used for serialization, and null
				// clears both; three bytes, for example, become a four-character string.
				this._data = value;
				this.DataBase64String = value == null ? null : Convert.ToBase64String(value);
				this.RaisePropertyChanged("Data");
			}
		}

		[JsonProperty]
		[DataMember]
		public string DataBase64String { get; set; }

		/// <summary>
		/// After a commit the Base64 copy is dropped, while Data keeps the bytes.
		/// </summary>
		protected override void OnCommitted(DomainContext context) { this.DataBase64String = null; }
		public Type AttachmentType { get; set; }

		public bool IsReferencedAttachment
		{
			// True only when the attachment points at a template attachment through
			// TemplateNoteAttachmentId.
			get { return this.TemplateNoteAttachmentId.HasValue; }
		}

		[JsonProperty]
		[DataMember]
		public bool PreviewAvailable { get; set; } = true;
	}

/// <summary>
/// Typed change set for attachments; the interface setters cast, so a different Entity type throws
/// InvalidCastException.
/// </summary>
public class InvoiceNoteAttachmentEntityChangeSet : IEntityChangeSet
{
	public InvoiceNoteAttachmentEntity CurrentEntity { get; set; }
	public InvoiceNoteAttachmentEntity OriginalEntity { get; set; }

	Entity IEntityChangeSet.CurrentEntity
	{
		get { return this.CurrentEntity; }
		set { this.CurrentEntity = (InvoiceNoteAttachmentEntity)value; }
	}

	Entity IEntityChangeSet.OriginalEntity
	{
		get { return this.OriginalEntity; }
		set { this.OriginalEntity = (InvoiceNoteAttachmentEntity)value; }
	}
}

}
