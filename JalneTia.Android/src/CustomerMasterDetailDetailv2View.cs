/*
 * Adds no behavior to CustomerDetailv2View; its constructor only forwards both arguments.
 */
using Android.Views;

namespace JalneTia
{
	public class CustomerMasterDetailDetailv2View : CustomerDetailv2View
	{
		public CustomerMasterDetailDetailv2View(MainActivity mainActivity, CustomerDetailv2ViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}
	}
}
