/*
 * Extends the form detail view with handlers for the activity log and approve buttons.
 */
using System;

namespace JalneTia
{
	public interface IFormOverviewDetailView<T> : IFormDetailView<T> where T: ViewModel
	{
		void ViewActivityLogButtonPressed();

		void ApproveButtonButtonPressed( object sender, EventArgs e );
	}
}
