/*
 * Adapts the shared note view model to invoice template notes. It points the base class at the
 * template, template note and template note attachment entity sets, turns off signature
 * attachments, and links each new attachment to both its note and that note's parent template.
 */
namespace JalneTia;

public class InvoiceTemplateNoteDetailViewModel : BaseNoteViewModel<InvoiceTemplateEntity, InvoiceTemplateNoteEntity, InvoiceTemplateNoteAttachmentEntity>
{
	protected override bool AllowSignatureAttachment => false;

	public override string NewAttachmentTitle => AppStrings.AddNewTemplateNoteAttachment;

	public InvoiceTemplateNoteDetailViewModel(IWorkspace workspace) : base(workspace)
	{
	}

	protected override void RaiseParentPropertyChanged()
	{
		// Tells the parent template that its notes collection changed.
		Note.Parent.RaisePropertyChanged(nameof(InvoiceTemplateEntity.InvoiceTemplateNotes));
	}

	protected override DomainContext.EntitySet<InvoiceTemplateNoteEntity> GetDomainEntitySet()
	{
		return MellatraDomainContext.Default.InvoiceTemplateNotes;
	}

	protected override DomainContext.EntitySet<InvoiceTemplateEntity> GetDomainParentEntitySet()
	{
		return MellatraDomainContext.Default.InvoiceTemplates;
	}

	protected override DomainContext.EntitySet<InvoiceTemplateNoteAttachmentEntity> GetDomainAttachmentEntitySet()
	{
		return MellatraDomainContext.Default.InvoiceTemplateNoteAttachments;
	}

	protected override Task<List<string>> GetRecentNotes()
	{
		return null;
	}

	protected override string GetDefaultSignatureName() => null;

	protected override void FinishLinkingAttachment(InvoiceTemplateNoteAttachmentEntity noteAttachment)
	{
		noteAttachment.InvoiceTemplateNote = Note;
		// Parent is cast to InvoiceTemplateEntity so the attachment gets a typed template link as
		// well as the note link.
		noteAttachment.InvoiceTemplate = (InvoiceTemplateEntity)Note.Parent;
	}
}
