/*
 * Hosts the timesheets master-detail screen. Its only set-up of its own is the caption shown in
 * the detail area while no day is selected.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Widget;

namespace JalneTia
{
  public class TimesheetsMasterDetailView : MasterDetailView<TimesheetsMasterDetailViewModel>, IMasterDetailWorkspaceContainer
  {
    public TimesheetsMasterDetailView(MainActivity mainActivity, TimesheetsMasterDetailViewModel viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeMasterDetailWorkspace(MonoDroidMasterDetailWorkspace masterDetailWorkspace)
    {
      // This caption stays in the detail pane until a day is picked from the master list.
      masterDetailWorkspace.NoDetailCaption = AppStrings.NoDaySelected;
    }
  }
}
