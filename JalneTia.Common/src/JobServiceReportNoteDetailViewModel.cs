/*
 * Adapts the shared note editing view model to job service report notes. It supplies the domain
 * sets for notes, their parent reports and note attachments. It hides the recent notes and audit
 * sections, turns off signature attachments, and links each attachment to both the note and its
 * report.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
    public class JobServiceReportNoteDetailViewModel : BaseNoteViewModel<JobServiceReportEntity, JobServiceReportNoteEntity, JobServiceReportNoteAttachmentEntity>
    {
        #region Overriden Propeties

        public override string NewAttachmentTitle => AppStrings.AddNewJobServiceReportNoteAttachment;

        public override bool ShowRecentNotesSection => false;

        public override bool ShowAuditSection => false;

        protected override bool AllowSignatureAttachment => false;

        #endregion Overriden Propeties

        #region Constructor

        public JobServiceReportNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
            // Appends AppStrings.Note in brackets to the inherited screen name.
            ScreenName = ScreenName + " (" + AppStrings.Note + ")";
        }

        #endregion Constructor

        #region Methods

        protected override DomainContext.EntitySet<JobServiceReportNoteEntity> GetDomainEntitySet()
        {
            return MellatraDomainContext.Default.JobServiceReportNotes;
        }

        protected override DomainContext.EntitySet<JobServiceReportEntity> GetDomainParentEntitySet()
        {
            return MellatraDomainContext.Default.JobServiceReports;
        }

        protected override DomainContext.EntitySet<JobServiceReportNoteAttachmentEntity> GetDomainAttachmentEntitySet()
        {
            return MellatraDomainContext.Default.JobServiceReportNoteAttachments;
        }

        /// <summary>
        /// Notifies the parent report's notes collection, so lists bound to it refresh.
        /// </summary>
        protected override void RaiseParentPropertyChanged()
        {
            Note.Parent.RaisePropertyChanged(nameof(JobServiceReportEntity.JobServiceReportNotes));
        }

        protected override string GetDefaultSignatureName()
        {
            // Prefers the customer's contact and falls back to the job's customer name. The result
            // is null when the job is null.
            return Note.Parent.Job?.Customer?.Contact ?? Note.Parent.Job?.CustomerName;
        }

        /// <summary>
        /// Both ids are set, so the attachment points to the note and to the report that owns it.
        /// </summary>
        protected override void FinishLinkingAttachment(JobServiceReportNoteAttachmentEntity attachment)
        {
            attachment.ReportNoteId = Note.Id;
            attachment.ReportId = Note.ParentId;
        }

        /// <summary>
        /// An already completed, empty list, which agrees with ShowRecentNotesSection being false.
        /// </summary>
        protected override Task<List<string>> GetRecentNotes()
        {
            return Task.FromResult(new List<string>());
        }

        #endregion Methods
    }
}
