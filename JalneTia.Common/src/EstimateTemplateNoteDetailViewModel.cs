/*
 * Supplies the quote-template parts that the base note view model asks for. These are the domain
 * context sets that hold templates, template notes and note attachments, the title used when
 * adding an attachment, the recent-note suggestions, and how a new attachment is linked. Updating
 * is always allowed for template notes.
 */
namespace JalneTia
{
    /// <summary>
    /// Binds the generic note screen to the quote template entity sets.
    /// </summary>
    public class EstimateTemplateNoteDetailViewModel : BaseNoteViewModel<EstimateTemplateEntity, EstimateTemplateNoteEntity, EstimateTemplateNoteAttachmentEntity>
    {
        public override string NewAttachmentTitle => AppStrings.AddNewTemplateNoteAttachment;

        public override bool CanUpdate => true;

        public EstimateTemplateNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        protected override void RaiseParentPropertyChanged()
        {
            // Raised on the note's parent template, so views bound to its notes collection
            // refresh.
            Note.Parent.RaisePropertyChanged(nameof(EstimateTemplateEntity.EstimateTemplateNotes));
        }

        protected override DomainContext.EntitySet<EstimateTemplateNoteEntity> GetDomainEntitySet() => MellatraDomainContext.Default.EstimateTemplateNotes;

        protected override DomainContext.EntitySet<EstimateTemplateEntity> GetDomainParentEntitySet() => MellatraDomainContext.Default.EstimateTemplates;

        protected override DomainContext.EntitySet<EstimateTemplateNoteAttachmentEntity> GetDomainAttachmentEntitySet() => MellatraDomainContext.Default.EstimateTemplateNoteAttachments;

        // A template has no customer, so the signature name starts empty.
        protected override string GetDefaultSignatureName() => string.Empty;

        protected override async Task<List<string>> GetRecentNotes()
        {
            // The suggestions come from the estimate requests, not from a template-specific
            // request.
            return await EstimateRequests.GetRecentNotes();
        }

        protected override void FinishLinkingAttachment(EstimateTemplateNoteAttachmentEntity noteAttachment)
        {
            // A new attachment is linked both to the note and directly to the note's parent
            // template.
            noteAttachment.EstimateTemplateNote = Note;
            noteAttachment.EstimateTemplate = Note.Parent;
        }
    }
}
