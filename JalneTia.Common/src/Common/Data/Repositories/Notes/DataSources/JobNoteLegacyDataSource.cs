/*
 * Binds the generic note data source to job notes through the domain context's JobNotes and
 * JobNoteAttachments sets and a related-entity lookup keyed on the JobNoteId property name.
 */
using System.Linq;
using JalneTia.Common.Data.Repositories.Legacy;
using Mellatra.Core.Application.Notes.Models;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Notes.DataSources.Interfaces;

namespace JalneTia.Common.Data.Repositories.Notes.DataSources
{
    public class JobNoteLegacyDataSource : BaseNoteLegacyDataSource<JobNoteEntity, JobNoteAttachmentEntity>, IJobNoteLegacyDataSource
    {
        public override string EntityName => AppStrings.JobNotes;

        public JobNoteLegacyDataSource(IDomainContext domainContext, IObjectMapper objectMapper) : base(domainContext, objectMapper) { }

        protected override DomainContext.EntitySet<JobNoteEntity> GetNoteEntitySet()
        {
            return _domainContext.JobNotes;
        }

        protected override DomainContext.EntitySet<JobNoteAttachmentEntity> GetNoteAttachmentEntitySet()
        {
            return _domainContext.JobNoteAttachments;
        }

        protected override Entity[] GetModifiedNoteAndRelatedEntities(JobNoteEntity noteEntity)
        {
            // nameof passes "JobNoteId" as the name linking attachments to the note; ToArray turns
            // the result into the Entity array the base class submits.
            return _domainContext.GetRelatedDirtyEntities(noteEntity, nameof(JobNoteAttachmentEntity.JobNoteId)).ToArray();
        }
    }
}
