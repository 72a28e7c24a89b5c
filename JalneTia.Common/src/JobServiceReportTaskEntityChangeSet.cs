/*
 * Holds the current and original copies of one job service report task entity, exposing them
 * through IEntityChangeSet by casting to and from Entity.
 */
using AutoMapper;
using Newtonsoft.Json;

namespace JalneTia
{
	public class JobServiceReportTaskEntityChangeSet : IEntityChangeSet
	{
		public JobServiceReportTaskEntity CurrentEntity { get; set; }

		public JobServiceReportTaskEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get
			{
				return this.CurrentEntity;
			}
			set
			{
				// A non-null Entity of another type fails this cast with InvalidCastException.
				this.CurrentEntity = (JobServiceReportTaskEntity)value;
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
				this.OriginalEntity = (JobServiceReportTaskEntity)value;
			}
		}
	}
}
