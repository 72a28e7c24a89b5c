/*
 * Reuses the timesheet day summary view in the master-detail layout and, after the base sets up
 * the toolbar, removes its left view.
 */
namespace JalneTia
{
    public class TimesheetsMasterDetailDetailView : TimesheetsDaySummaryView
    {
        public TimesheetsMasterDetailDetailView(MainActivity mainActivity,
            TimesheetsMasterDetailDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            base.InitializeToolBar(toolBar);
            toolBar.LeftView = null;
        }
    }
}
