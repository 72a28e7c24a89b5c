/*
 * Holds the current and original copies of one job service report note attachment entity, and
 * exposes them through the untyped IEntityChangeSet members by casting to and from Entity.
 */
using AutoMapper;
using Newtonsoft.Json;

namespace JalneTia
{
	public class JobServiceReportNoteAttachmentEntityChangeSet : IEntityChangeSet
	{
		public JobServiceReportNoteAttachmentEntity CurrentEntity { get; set; }

		public JobServiceReportNoteAttachmentEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get
			{
				return this.CurrentEntity;
			}
			set
			{
				// A non-null Entity of another type assigned here fails the cast with
				// InvalidCastException.
				this.CurrentEntity = (JobServiceReportNoteAttachmentEntity)value;
			}
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get
			{
				return this.OriginalEntity;
			}
			set
			{
				this.OriginalEntity = (JobServiceReportNoteAttachmentEntity)value;
			}
		}
	}
}
