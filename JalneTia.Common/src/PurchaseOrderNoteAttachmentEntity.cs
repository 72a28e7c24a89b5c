/*
 * Holds one attachment's file metadata and bytes, tied by key both to a purchase order and to a
 * note on that order. Each key setter looks up the old and new parent in the attached context,
 * then wraps the field write in changing and changed notifications for itself, its navigation
 * property and each parent's collection. The navigation properties read a parent through the
 * context by its key, and write by storing the parent's key after checking that both entities
 * share one context. Setting Data keeps DataBase64String in step, and committing clears that
 * base64 copy. The change set class gives typed access to the current and original copies.
 */
using System;
using JalneTia.Framework;

namespace JalneTia
{
	/// <summary>
	/// File attached to a purchase order note. It links to both the order and the note, and its
	/// bytes travel as base64 until committed.
	/// </summary>
	public class PurchaseOrderNoteAttachmentEntity : Entity, IAttachmentEntity
	{
		/// <summary>
		/// Guid.Empty in this field or the next means no parent, and the matching navigation getter
		/// then returns null.
		/// </summary>
		private Guid _PurchaseOrderId;
		private Guid _PurchaseOrderNoteId;
		private Guid _Id;
		private string _FileName;
		private DateTime _CreatedOn;
		private string _CreatedBy;
		private int? _FileSize;

		/// <summary>
		/// Fixed for every instance, whatever the keys or data hold.
		/// </summary>
		public DownloadableAttachmentType DownloadableAttachmentType
		{
			get
			{
				return
				DownloadableAttachmentType.PurchaseOrderNote;
			}
		}

		public override object Key
		{
			get => this.Id;
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public Guid PurchaseOrderId
		{
			get => this._PurchaseOrderId;
			set
			{
				if (this._PurchaseOrderId == value)
				{
					return;
				}

				// Both the old and the new parent are found before the key changes, so each one's
				// collection is notified.
				Entity previousOrder = this.DomainContext?.FindEntityByKey(typeof(PurchaseOrderEntity), this._PurchaseOrderId);
				Entity newOrder = this.DomainContext?.FindEntityByKey(typeof(PurchaseOrderEntity), value);

				this.RaisePropertyChanging(nameof(this.PurchaseOrderId));
				this.RaisePropertyChanging(nameof(this.PurchaseOrder));
				previousOrder?.RaisePropertyChanging("PurchaseOrderNoteAttachments");
				newOrder?.RaisePropertyChanging("PurchaseOrderNoteAttachments");

				this._PurchaseOrderId = value;

				this.RaisePropertyChanged(nameof(this.PurchaseOrderId));
				this.RaisePropertyChanged(nameof(this.PurchaseOrder));
				previousOrder?.RaisePropertyChanged("PurchaseOrderNoteAttachments");
				newOrder?.RaisePropertyChanged("PurchaseOrderNoteAttachments");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public Guid PurchaseOrderNoteId
		{
			get => this._PurchaseOrderNoteId;
			set
			{
				if (this._PurchaseOrderNoteId == value)
				{
					return;
				}

				// With no context both lookups are null, so only this entity's own notifications
				// fire.
				Entity previousNote = this.DomainContext?.FindEntityByKey(typeof(PurchaseOrderNoteEntity), this._PurchaseOrderNoteId);
				Entity newNote = this.DomainContext?.FindEntityByKey(typeof(PurchaseOrderNoteEntity), value);

				this.RaisePropertyChanging(nameof(this.PurchaseOrderNoteId));
				this.RaisePropertyChanging(nameof(this.PurchaseOrderNote));
				// Notifies the note's NoteAttachments collection; the parent collection
				// notification further down uses a different name, PurchaseOrderNoteAttachments.
				previousNote?.RaisePropertyChanging("NoteAttachments");
				newNote?.RaisePropertyChanging("NoteAttachments");

				this._PurchaseOrderNoteId = value;

				this.RaisePropertyChanged(nameof(this.PurchaseOrderNoteId));
				this.RaisePropertyChanged(nameof(this.PurchaseOrderNote));
				previousNote?.RaisePropertyChanged("NoteAttachments");
				newNote?.RaisePropertyChanged("NoteAttachments");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public Guid Id
		{
			get => this._Id;
			set
			{
				if (this._Id == value)
				{
					return;
				}

				// The key is frozen once the entity is attached to a context.
				if (this.DomainContext != null)
				{
					// Reached only when the value differs, so writing the current Id back to an
					// attached entity does not throw.
					throw new Exception(Entity.KeyPropertyChangeError);
				}

				this.RaisePropertyChanging(nameof(this.Id));
				this._Id = value;
				this.RaisePropertyChanged(nameof(this.Id));
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string FileName
		{
			get => this._FileName;
			set
			{
				if (this._FileName == value)
				{
					return;
				}

				this.RaisePropertyChanging(nameof(this.FileName));
				this._FileName = value;
				this.RaisePropertyChanged(nameof(this.FileName));
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public DateTime CreatedOn
		{
			get => this._CreatedOn;
			set
			{
				if (this._CreatedOn == value)
				{
					return;
				}

				this.RaisePropertyChanging(nameof(this.CreatedOn));
				this._CreatedOn = value;
				this.RaisePropertyChanged(nameof(this.CreatedOn));
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string CreatedBy
		{
			get => this._CreatedBy;
			set
			{
				if (this._CreatedBy == value)
				{
					return;
				}

				this.RaisePropertyChanging(nameof(this.CreatedBy));
				this._CreatedBy = value;
				this.RaisePropertyChanged(nameof(this.CreatedBy));
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public int? FileSize
		{
			get => this._FileSize;
			set
			{
				// Lifted comparison: two nulls count as equal, and null never equals a number, so
				// moving between null and a size always notifies.
				if (this._FileSize == value)
				{
					return;
				}

				this.RaisePropertyChanging(nameof(this.FileSize));
				this._FileSize = value;
				this.RaisePropertyChanged(nameof(this.FileSize));
			}
		}

		public PurchaseOrderNoteEntity PurchaseOrderNote
		{
			get
			{
				// An empty Guid means no note.
				if (this.DomainContext == null || this.PurchaseOrderNoteId == Guid.Empty)
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<PurchaseOrderNoteEntity>(
					new EntityKey(typeof(PurchaseOrderNoteEntity), this.PurchaseOrderNoteId)
				);
			}
			set
			{
				// Comparing through the getter means an unattached attachment always reads null,
				// so assigning null to it does nothing, while assigning a note to it throws below.
				if (this.PurchaseOrderNote == value)
				{
					return;
				}

				if (value != null)
				{
					// The note must belong to this attachment's context, because only its key is
					// stored.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					}

					// The note's Key is unboxed as a Guid, so a note whose Key holds anything else
					// throws an InvalidCastException.
					this.PurchaseOrderNoteId = (Guid)value.Key;
				}
				else
				{
					// Clearing goes through the key setter, so the old note's collection is still
					// notified.
					this.PurchaseOrderNoteId = Guid.Empty;
				}

				// The key setter has already raised this change once, so listeners receive it
				// twice.
				this.RaisePropertyChanged(nameof(this.PurchaseOrderNote));
			}
		}

		public PurchaseOrderEntity PurchaseOrder
		{
			get
			{
				if (this.DomainContext == null || this.PurchaseOrderId == Guid.Empty)
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<PurchaseOrderEntity>(
					new EntityKey(typeof(PurchaseOrderEntity), this.PurchaseOrderId)
				);
			}
			set
			{
				if (this.PurchaseOrder == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					}

					this.PurchaseOrderId = (Guid)value.Key;
				}
				else
				{
					this.PurchaseOrderId = Guid.Empty;
				}

				this.RaisePropertyChanged(nameof(this.PurchaseOrder));
			}
		}

		protected override void OnRaiseParentCollectionChangeNotifications(
			DomainContext context)
		{
			// The fields are read directly, so each parent is told about this attachment under the
			// same collection names that the key setters raise: PurchaseOrderNoteAttachments on
			// the order and NoteAttachments on the note.
			this.RaiseParentCollectionChanged(
				context,
				this._PurchaseOrderId,
				typeof(PurchaseOrderEntity),
				nameof(PurchaseOrderEntity.PurchaseOrderNoteAttachments)
			);
			this.RaiseParentCollectionChanged(
				context,
				this._PurchaseOrderNoteId,
				typeof(PurchaseOrderNoteEntity),
				"NoteAttachments"
			);
		}

		/// <summary>
		/// A plain auto-property: it raises no notification, and neither Data nor the commit code
		/// touches it.
		/// </summary>
		public string TemporaryPath { get; set; }

		/// <summary>
		/// Unlike DataBase64String, neither this field nor Data carries serialization attributes.
		/// </summary>
		private byte[] _data;

		/// <summary>
		/// Setting the bytes also sets the base64 copy that gets serialized; null clears both.
		/// </summary>
		public byte[] Data
		{
			get => this._data;
			set
			{
				// There is no equality check here, so assigning the same array still encodes it
				// again and raises a change.
				this._data = value;

				// Example: the three bytes 1, 2, 3 encode as "AQID". An empty array gives an empty
				// string, not null.
				this.DataBase64String = value == null
					? null
					: Convert.ToBase64String(value);

				// Only Data raises a change here, because DataBase64String is an auto-property and
				// raises none.
				this.RaisePropertyChanged(nameof(this.Data));
			}
		}

		[System.Runtime.Serialization.DataMember]
		[Newtonsoft.Json.JsonProperty]
		public bool PreviewAvailable { get; set; } = true;

		[System.Runtime.Serialization.DataMember]
		[Newtonsoft.Json.JsonProperty]
		public string DataBase64String { get; set; }

		/// <summary>
		/// The base64 payload is dropped after commit so it is not sent again; Data keeps the
		/// bytes.
		/// </summary>
		protected override void OnCommitted(DomainContext context)
		{
			// After this, DataBase64String is null while _data still holds bytes, so the two
			// disagree until Data is set again.
			this.DataBase64String = null;
		}
	}

	public class PurchaseOrderNoteAttachmentEntityChangeSet : IEntityChangeSet
	{
		public PurchaseOrderNoteAttachmentEntity CurrentEntity { get; set; }
		public PurchaseOrderNoteAttachmentEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get => this.CurrentEntity;
			// A different entity type throws an InvalidCastException, while null passes through
			// and clears the property.
			set => this.CurrentEntity = (PurchaseOrderNoteAttachmentEntity)value;
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get => this.OriginalEntity;
			set => this.OriginalEntity = (PurchaseOrderNoteAttachmentEntity)value;
		}
	}
}
