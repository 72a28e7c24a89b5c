/*
 * Job detail view model for a detail workspace. It turns off transition animations, clears the
 * workspace before pushing its view, and pops that view when done.
 */
using Mellatra.Core;
using System.Security.Cryptography;
using SkiaSharp;
using PhoneNumbers;

namespace JalneTia
{
	public class JobMasterDetailDetailViewModel : JobDetailViewModel
	{
		public override bool UseTransitionAnimations { get { return false; } }
		public override bool ClearWorkspaceBeforePushingView { get { return true; } }
		public override bool PopViewFromWorkspaceWhenDone { get { return true; } }

		public JobMasterDetailDetailViewModel(IWorkspace workspace, FastObservableCollection<JobEntity> list, Entity parent) : base(workspace, list, parent)
		{
		}
	}
}
