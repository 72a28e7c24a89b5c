/*
 * Note detail screen for job service reports. It adds nothing of its own and takes all layout and
 * behaviour from BaseNoteView, fixed to the report, note and attachment entity types.
 */
using Android.Database;
using Android.Widget;


using JalneTia.Common;
using JalneTia.Framework.Controls;
namespace JalneTia
{
	public class JobServiceReportNoteDetailView : BaseNoteView<JobServiceReportNoteDetailViewModel, JobServiceReportEntity,
		JobServiceReportNoteEntity, JobServiceReportNoteAttachmentEntity>
	{
		public JobServiceReportNoteDetailView(MainActivity mainActivity, JobServiceReportNoteDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}
	}
}
