/*
 * Picks a job with JobSelectionListItemView rows, and reports screen data when shown.
 */
using Android.App;
using Android.Views;

namespace JalneTia
{
	public class SelectJobView : SelectItemView<JobEntity>
	{
		public SelectJobView(MainActivity mainActivity, SelectItemViewModel<JobEntity> viewModel)
			: base(mainActivity, viewModel)
		{

		}

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			e.View = new JobSelectionListItemView(Context);
		}

		/// <summary>
		/// The empty override stops the base binding from running for job rows.
		/// </summary>
		protected override void OnBindItemView(BindListItemEventArgs e)
		{
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData(null);

			base.OnShow();
		}
	}
}
