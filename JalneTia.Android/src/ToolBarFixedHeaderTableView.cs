/*
 * A toolbar screen whose content is a vertical layout holding an optional fixed header above a
 * TableView. Subclasses fill the table by overriding InitializeTableView. FixedHeaderView is read
 * only inside InitializeContent, so it must be set before the content is built. TableView is null
 * until then, and OnShow and OnUnbind use it without a check.
 */
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class ToolBarFixedHeaderTableView<TViewModel> : ToolBarContentView<TViewModel> where TViewModel : ViewModel
	{
		protected LinearLayout _linearLayout;

		protected TableView TableView { get; private set; }

		public View FixedHeaderView { get; set; }

		public ToolBarFixedHeaderTableView(MainActivity mainActivity, TViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		protected override void OnUnbind()
		{
			TableView.Unbind();
			base.OnUnbind();
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			SetupMainLayout();

			TableView = new TableView(Context);
			// Item-change notifications are suspended while the subclass fills the table. The
			// finally block resumes them even if the override throws.
			TableView.SuspendItemsChanged();
			try
			{
				InitializeTableView(TableView);
			}
			finally
			{
				TableView.ResumeItemsChanged();
			}

			if (FixedHeaderView != null)
			{
				// The header is added before the table, so it sits above it and doesn't scroll
				// with it.
				_linearLayout.AddView(FixedHeaderView);
			}
			_linearLayout.AddView(TableView);

			contentHolder.SetContentView(_linearLayout);
		}

		//To be overriden 
		protected virtual void InitializeTableView(TableView tableView)
		{

		}

		protected override void OnShow()
		{
			// Focus goes to the table itself rather than to any of its rows.
			TableView.RequestFocusBlockDescendants();
		}

		private void SetupMainLayout()
		{
			_linearLayout = new LinearLayout(Context);
			_linearLayout.Orientation = Orientation.Vertical;
			_linearLayout.SetBackgroundColor(ColorHelper.Paper);
		}
	}
}
