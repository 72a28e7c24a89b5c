/*
 * Change set for report notes, with all behaviour inherited from BaseNoteEntityChangeSet.
 */
namespace JalneTia
{
	public class JobServiceReportNoteEntityChangeSet : BaseNoteEntityChangeSet<JobServiceReportNoteEntity>
	{
	}
}
