/*
 * Toolbar screen whose content is a TableView created during construction, with subclasses filling
 * it through InitializeTableView.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class ToolBarTableView<TViewModel>
		: ToolBarContentView<TViewModel>
		where TViewModel : ViewModel
	{
		protected TableView TableView { get; private set; }

		public ToolBarTableView(MainActivity mainActivity, TViewModel viewModel)
			: base(mainActivity, viewModel)
		{
		}

		#region MonoDroidViewContainer implementation

		protected override void OnUnbind()
		{
			TableView.Unbind();
			base.OnUnbind();
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			TableView = new TableView(Context);
			// Item change notifications are held back while the hook fills the table, and are
			// resumed in finally even if it throws.
			TableView.SuspendItemsChanged();
			try
			{
				InitializeTableView(TableView);
			}
			finally
			{
				TableView.ResumeItemsChanged();
			}

			contentHolder.SetContentView(TableView);
		}

		protected virtual void InitializeTableView(TableView tableView)
		{
		}

	    protected override void OnShow()
	    {
	        // When shown, the table takes focus with its descendants blocked.
	        TableView.RequestFocusBlockDescendants();
	    }

	    #endregion
	}
}
