/*
 * Job setup screen whose Cancel and Save toolbar buttons forward to the view model, with its
 * content delegated to a JobDetailTableView bound to the same view model.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class JobQuickSetupView : ToolBarContentView<JobQuickSetupViewModel>
	{
		private JobDetailTableView _jobDetailTableView;

		public JobQuickSetupView(MainActivity mainActivity, JobQuickSetupViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.Job;

			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
			toolBar.LeftView = cancelButton;

			var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save());
			toolBar.RightView = saveButton;
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{	
			// The table is kept in a field so that OnUnbind can release its bindings.
			_jobDetailTableView = new JobDetailTableView(Context);
			_jobDetailTableView.Bind(ViewModel);

			contentHolder.SetContentView(_jobDetailTableView);
		}

		protected override void OnUnbind()
		{
			// The child table is unbound before the base unbind. This relies on InitializeContent
			// having run, since the field is null until then.
			_jobDetailTableView.Unbind();

			base.OnUnbind();
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();
			base.OnShow();
		}
	}
}
