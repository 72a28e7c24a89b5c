/*
 * Item in a job service report: owning report id, sort position, and a read-only delete flag.
 */
using System;

namespace JalneTia
{
	public interface IJobServiceReportItem
	{
		Guid ReportId { get; set; }
		int SortOrder { get; set; }
		bool CanDelete { get; }
	}
}
