/*
 * Builds a SchedulerView on the current activity, cast with as to MainActivity so it is null for
 * any other activity type, and passes it to the base view.
 */
using Microsoft.Maui.ApplicationModel;

namespace JalneTia;

public class FreemiumSchedulerView : BaseFreemiumSchedulerView
{
    public FreemiumSchedulerView(FreemiumSchedulerViewModel viewModel) : 
                                                    base(new SchedulerView(Platform.CurrentActivity as MainActivity, viewModel))
    {
    }
}
