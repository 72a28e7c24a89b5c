/*
 * Defines the invoice note entity on top of the shared note base, exposing the base ParentId as
 * InvoiceId, along with an empty typed change set for it.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JalneTia;

namespace JalneTia
{
	[Metadata(typeof(InvoiceNoteEntity.InvoiceNoteEntityMetadata))]
	public class InvoiceNoteEntity : BaseNoteEntity<InvoiceEntity, InvoiceNoteAttachmentEntity>
	{
		#region Parent Relationship

		[JsonProperty]
		[DataMember]
		public System.Guid InvoiceId
		{
			// InvoiceId keeps no field of its own; reads and writes go straight to the base
			// ParentId.
			get { return base.ParentId; }
			set { base.ParentId = value; }
		}

		#endregion

		public class InvoiceNoteEntityMetadata
		{

			[EitherValueRequired("NoteAttachments", "NoteValidationMessage")]
			[Description(typeof(AppStrings), nameof(AppStrings.Note))]
			public string Note { get; set; }
		}
	}

public class InvoiceNoteEntityChangeSet : BaseNoteEntityChangeSet<InvoiceNoteEntity>
{
}

}
