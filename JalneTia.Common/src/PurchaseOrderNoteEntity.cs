/*
 * Defines a purchase order note as a generic note entity whose PurchaseOrderId reads and writes
 * the inherited parent id, with metadata requiring note text or attachments, plus an empty
 * change-set type.
 */
using System;
using JalneTia.Framework;

namespace JalneTia
{
	[Metadata(typeof(PurchaseOrderNoteEntity.PurchaseOrderNoteEntityMetadata))]
	public class PurchaseOrderNoteEntity : BaseNoteEntity<
		PurchaseOrderEntity,
		PurchaseOrderNoteAttachmentEntity
	>
	{
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public Guid PurchaseOrderId
		{
			get => this.ParentId;
			set => this.ParentId = value;
		}

		public class PurchaseOrderNoteEntityMetadata
		{
			[Description(typeof(AppStrings), "Note")]
			[EitherValueRequired("NoteAttachments", "NoteValidationMessage")]
			public string Note { get; set; }
		}
	}

	public class PurchaseOrderNoteEntityChangeSet : BaseNoteEntityChangeSet<PurchaseOrderNoteEntity>
	{
	}
}
