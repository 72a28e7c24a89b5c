using Android.Database;
using Android.Widget;

using Mindscape.MobileShared.Platform.Android;
using Mindscape.MobileShared.Platform.Android.Controls;
using Mindscape.MobileShared.Planning.Controls;
using Mindscape.MobileShared.Planning.Model;
using Mindscape.MobileShared.Planning.Notifications;
using Mindscape.MobileShared.Planning.Services;
using Mindscape.MobileShared.Planning.Utilities;
using Mindscape.MobileShared.Planning.ViewModel;
using Mindscape.MobileShared.Replication;

using JalneTia.Common;
using JalneTia.Framework.Controls;
using JalneTia.ViewModels;
namespace JalneTia
{
	/// <summary>
	/// Note detail screen; all behaviour comes from the shared note view, typed for service
	/// reports, their notes and attachments.
	/// </summary>
	public class JobServiceReportNoteDetailView : BaseNoteView<JobServiceReportNoteDetailViewModel, JobServiceReportEntity,
		JobServiceReportNoteEntity, JobServiceReportNoteAttachmentEntity>
	{
		public JobServiceReportNoteDetailView(MainActivity mainActivity, JobServiceReportNoteDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}
	}
}
