/*
 * Supplies the Android timesheets view for the shared flyout view, built on MainActivity.Instance.
 */
namespace JalneTia;

public class TimesheetFlyoutView : BaseTimesheetFlyoutView
{
    public TimesheetFlyoutView(TimesheetFlyoutViewModel viewModel) : base(viewModel)
    {
    }

    protected override IView CreateNativeView()
    {
        var viewModel = (TimesheetFlyoutViewModel)ViewModel;
        var timesheetsView = new TimesheetsView(MainActivity.Instance, viewModel);
        // The view model keeps a reference to the view it drives, set before the view is returned.
        viewModel.View = timesheetsView;

        return timesheetsView;
    }

}
