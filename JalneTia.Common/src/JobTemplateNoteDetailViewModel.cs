/*
 * Fits the generic note screen to job templates. It supplies the template entity sets, links
 * attachments to the note and its template, tells the parent template when its notes change, and
 * loads recent notes. The staff to notify are kept on the note as one comma-separated string of
 * ids. StaffMembersToNotify turns that string back into staff members on every read.
 */
namespace JalneTia
{
    /// <summary>
    /// Note screen for a job template; the staff picked to notify are copied to the notes of jobs
    /// made from the template.
    /// </summary>
    public class JobTemplateNoteDetailViewModel : BaseNoteViewModel<JobTemplateEntity, JobTemplateNoteEntity, JobTemplateNoteAttachmentEntity>
    {
        public override string NewAttachmentTitle => AppStrings.AddNewTemplateNoteAttachment;

        public override bool CanUpdate => true;

        /// <summary>
        /// The list is rebuilt from the note's string on each read, so it must be raised by hand
        /// whenever that string changes.
        /// </summary>
        public IEnumerable<StaffMemberEntity> StaffMembersToNotify => JobNoteDetailViewModel.GetStaffMembers(Note?.NotifiedStaffMembers);

        public JobTemplateNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public async void SelectStaffToNotify()
        {
            // The picker starts with the staff already on the note selected.
            var selectedIds = await new SelectStaffAndConnectionsViewModel(CurrentWorkspace)
                .SelectActiveStaffMembersAsync(StaffMembersToNotify.Select(s => s.Id), AppStrings.ChooseStaffMembersToNotify, nameof(StaffMemberEntity.FullName));

            // The chosen ids replace the whole previous list; picking nobody stores an empty
            // string.
            Note.NotifiedStaffMembers = string.Join(",", selectedIds);
            RaisePropertyChanged(nameof(StaffMembersToNotify));
        }

        protected override void RaiseParentPropertyChanged()
        {
            // Raising the notes collection on the template lets its screen refresh its list of
            // notes.
            Note.Parent.RaisePropertyChanged(nameof(JobTemplateEntity.JobTemplateNotes));
        }

        protected override DomainContext.EntitySet<JobTemplateNoteEntity> GetDomainEntitySet() => MellatraDomainContext.Default.JobTemplateNotes;

        protected override DomainContext.EntitySet<JobTemplateEntity> GetDomainParentEntitySet() => MellatraDomainContext.Default.JobTemplates;

        protected override DomainContext.EntitySet<JobTemplateNoteAttachmentEntity> GetDomainAttachmentEntitySet() => MellatraDomainContext.Default.JobTemplateNoteAttachments;

        // A template has no customer, so the signature name starts empty.
        protected override string GetDefaultSignatureName() => string.Empty;

        protected override async Task<List<string>> GetRecentNotes()
        {
            // Template notes offer the same recent notes as job notes.
            return await JobRequests.GetRecentJobNotes();
        }

        protected override void FinishLinkingAttachment(JobTemplateNoteAttachmentEntity noteAttachment)
        {
            // Each attachment is linked to both the note and the note's template.
            noteAttachment.JobTemplateNote = Note;
            noteAttachment.JobTemplate = Note.Parent;
        }
    }
}
