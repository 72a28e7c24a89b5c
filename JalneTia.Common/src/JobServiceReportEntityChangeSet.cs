/*
 * Holds the current and original copies of one job service report entity, and exposes them through
 * the untyped IEntityChangeSet members by casting to and from Entity.
 */
using AutoMapper;
using Newtonsoft.Json;

namespace JalneTia
{
	public class JobServiceReportEntityChangeSet : IEntityChangeSet
	{
		public JobServiceReportEntity CurrentEntity { get; set; }

		public JobServiceReportEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get
			{
				return this.CurrentEntity;
			}
			set
			{
				// A non-null Entity of another type assigned through the interface fails the cast
				// with InvalidCastException.
				this.CurrentEntity = (JobServiceReportEntity)value;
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
				this.OriginalEntity = (JobServiceReportEntity)value;
			}
		}
	}
}
