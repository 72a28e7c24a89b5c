namespace JalneTia
{
    /// <summary>
    /// Binds the generic note screen to the job entity sets, and lets the user pick the staff to
    /// notify about the note; their ids are kept comma separated in NotifiedStaffMembers.
    /// </summary>
    public class JobNoteDetailViewModel : BaseNoteViewModel<JobEntity, JobNoteEntity, JobNoteAttachmentEntity>
    {
        public override string NewAttachmentTitle => AppStrings.AddNewJobNoteAttachment;

        public IEnumerable<StaffMemberEntity> StaffMembersToNotify => GetStaffMembers(Note?.NotifiedStaffMembers);

        public JobNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public async void SelectStaffToNotify()
        {
            var selectedIds = await new SelectStaffAndConnectionsViewModel(CurrentWorkspace)
                .SelectActiveStaffMembersAsync(StaffMembersToNotify.Select(s => s.Id), AppStrings.ChooseStaffMembersToNotify, nameof(StaffMemberEntity.FullName));

            Note.NotifiedStaffMembers = string.Join(",", selectedIds);
            RaisePropertyChanged(nameof(StaffMembersToNotify));
        }

        internal static IEnumerable<StaffMemberEntity> GetStaffMembers(string staffMemberIds)
        {
            var ids = (staffMemberIds ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(id => Guid.TryParse(id.Trim(), out var guid) ? guid : Guid.Empty).ToList();

            return MellatraDomainContext.Default.StaffMembers.Where(s => ids.Contains(s.Id)).OrderBy(s => s.FullName).ToList();
        }

        protected override void RaiseParentPropertyChanged()
        {
            Note.Parent.RaisePropertyChanged(nameof(JobEntity.JobNotes));
        }

        protected override DomainContext.EntitySet<JobNoteEntity> GetDomainEntitySet() => MellatraDomainContext.Default.JobNotes;

        protected override DomainContext.EntitySet<JobEntity> GetDomainParentEntitySet() => MellatraDomainContext.Default.Jobs;

        protected override DomainContext.EntitySet<JobNoteAttachmentEntity> GetDomainAttachmentEntitySet() => MellatraDomainContext.Default.JobNoteAttachments;

        // The site contact is preferred, then the customer's contact, then the customer name.
        protected override string GetDefaultSignatureName() => Note.Parent.SiteContact ?? Note.Parent.Customer?.Contact ?? Note.Parent.CustomerName;

        protected override async Task<List<string>> GetRecentNotes()
        {
            return await JobRequests.GetRecentJobNotes();
        }

        protected override void FinishLinkingAttachment(JobNoteAttachmentEntity noteAttachment)
        {
            // Linked to both the note and the job that owns it.
            noteAttachment.JobNote = Note;
            noteAttachment.Job = Note.Parent;
        }
    }
}
