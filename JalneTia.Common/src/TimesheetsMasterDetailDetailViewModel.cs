/*
 * Day summary view model for a detail workspace. It turns off transition animations and clears the
 * workspace before pushing its view.
 */
using Mellatra.Core;

namespace JalneTia
{
	public class TimesheetsMasterDetailDetailViewModel : TimesheetsDaySummaryViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }

		public TimesheetsMasterDetailDetailViewModel(IWorkspace workspace, TimesheetDaySummary daySummary) : base(workspace, daySummary)
		{
		}
	}
}
