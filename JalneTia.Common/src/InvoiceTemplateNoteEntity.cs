using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia;

/// <summary>
/// Represents a note entity linked to an InvoiceTemplateEntity.
/// </summary>
[Metadata(typeof(InvoiceTemplateNoteEntityMetadata))]
public class InvoiceTemplateNoteEntity : BaseNoteEntity<InvoiceTemplateEntity, InvoiceTemplateNoteAttachmentEntity>
{
	/// <summary>
	/// InvoiceTemplateId holds no storage of its own, so reading or writing it always goes to the
	/// base ParentId.
	/// </summary>
	[JsonProperty]
	[DataMember]
	public Guid InvoiceTemplateId { get => base.ParentId; set => base.ParentId = value; }

	/// <summary>
	/// Represents the metadata for InvoiceTemplateNoteEntity.
	/// </summary>
	public class InvoiceTemplateNoteEntityMetadata
	{
		/// <summary>
		/// A note passes validation only when it has text or at least one attachment. Either one
		/// alone is enough.
		/// </summary>
		[EitherValueRequired(nameof(InvoiceTemplateNoteEntity.NoteAttachments), nameof(AppStrings.NoteValidationMessage))]
		[Description(typeof(AppStrings), nameof(AppStrings.Note))]
		public string Note { get; set; }
	}
}
