/*
 * Day detail pane of the timesheets master-detail layout: the single-day screen without its back
 * button.
 */
using Android.Content;
using Android.Runtime;

namespace JalneTia
{
	public class TimesheetsMasterDetailDetailView : TimesheetsDaySummaryView
	{

    public TimesheetsMasterDetailDetailView(MainActivity mainActivity, TimesheetsMasterDetailDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
		}
    
    protected override void InitializeToolBar(ToolBar toolBar)
    {
      // The base builds the title binding and the back button first, and the left view is then
      // cleared.
      base.InitializeToolBar(toolBar);
      toolBar.LeftView = null; //remove the back button.
    }
	}
}
