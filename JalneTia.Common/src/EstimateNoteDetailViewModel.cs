/*
 * Supplies the estimate-specific pieces that the generic note detail base needs: the entity sets
 * for estimate notes, their parent estimates and note attachments, the default signature name, the
 * recent-note list and attachment linking. The base class calls these overrides, and each entity
 * set comes from the shared default domain context.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
    public class EstimateNoteDetailViewModel : BaseNoteViewModel<EstimateEntity, EstimateNoteEntity, EstimateNoteAttachmentEntity>
    {
        public override string NewAttachmentTitle
        {
            get
            {
                return AppStrings.AddNewEstimateNoteAttachment;
            }
        }

        public override bool CanUpdate
        {
            get
            {
                return true;
            }
        }

        public EstimateNoteDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        /// <summary>
        /// Raises a change for the parent estimate's "EstimateNotes" property so that bindings to
        /// that estimate's note list are told to refresh.
        /// </summary>
        protected override void RaiseParentPropertyChanged()
        {
            Note.Parent.RaisePropertyChanged("EstimateNotes");
        }

        protected override DomainContext.EntitySet<EstimateNoteEntity> GetDomainEntitySet()
        {
            return MellatraDomainContext.Default.EstimateNotes;
        }

        protected override DomainContext.EntitySet<EstimateEntity> GetDomainParentEntitySet()
        {
            return MellatraDomainContext.Default.Estimates;
        }

        protected override DomainContext.EntitySet<EstimateNoteAttachmentEntity> GetDomainAttachmentEntitySet()
        {
            return MellatraDomainContext.Default.EstimateNoteAttachments;
        }

        /// <summary>
        /// Prefers the customer's contact and falls back to the customer name; the result is null
        /// when the estimate has no customer or both values are null.
        /// </summary>
        protected override string GetDefaultSignatureName()
        {
            return Note.Parent.Customer?.Contact ?? Note.Parent.Customer?.CustomerName;
        }

        protected override async Task<List<string>> GetRecentNotes()
        {
            return await EstimateRequests.GetRecentNotes();
        }

        /// <summary>
        /// Links the attachment to both the note being edited and that note's parent estimate.
        /// </summary>
        protected override void FinishLinkingAttachment(EstimateNoteAttachmentEntity noteAttachment)
        {
            noteAttachment.EstimateNote = this.Note;
            noteAttachment.Estimate = this.Note.Parent;
        }
    }
}
