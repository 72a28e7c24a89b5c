/*
 * List screen with a search toolbar above a pull-to-refresh list, built inside the content area
 * that ToolBarContentView provides. InitializeContent creates the search bar through the
 * overridable InitSearchBar, then the ListView, stacks both in a vertical layout and sets that as
 * content. Subclasses configure the parts through the Initialize hooks. A pull gesture stops the
 * refresh spinner at once and calls the overridable RefreshList.
 */
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Content;
using Android.Util;
using Android.Widget;
using System;
using Android.Views;

namespace JalneTia
{
	public class ToolBarSearchViewListView<TViewModel>
		: ToolBarContentView<TViewModel>
		where TViewModel : ViewModel
	{
		#region Constructors

		public ToolBarSearchViewListView(MainActivity mainActivity, TViewModel viewModel) : base(mainActivity, viewModel)
		{
		}

		#endregion
		#region Properties

		protected Action Refresh;

		protected SearchViewToolBar SearchViewToolBar { get; set; }

		protected SwipeRefreshLayout SwipeRefreshLayout { get; private set; }

		protected ListView ListView { get; private set; }

		protected LinearLayout SearchAndListLinearLayout { get; private set; }

		#endregion

		#region MonoDroidViewContainer implementation

		protected override void OnUnbind()
		{
			SearchViewToolBar.Unbind();
			ListView.Unbind();
			base.OnUnbind();
		}

		/// <summary>
		/// Runs from the base constructor, so this type's constructor body has not run yet.
		/// </summary>
		protected override void InitializeContent(ContentHolder contentHolder)
		{
			InitSearchBar();
			// An InitSearchBar override must set SearchViewToolBar, because it is passed to this
			// hook and added to the layout next.
			InitializeSearchViewToolBar(SearchViewToolBar);

			ListView = new ListView(Context)
			{
				LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, 0, 1)
			};
			InitializeListView(ListView);
			SearchAndListLinearLayout = new LinearLayout(Context)
			{
				Orientation = Orientation.Vertical,
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
			};
			SearchAndListLinearLayout.AddView(SearchViewToolBar);

			// The swipe layout wraps only the list, so the pull gesture applies to the list while
			// the search bar stays fixed above it.
			SwipeRefreshLayout = SetUpSwipeRefreshLayout();
			SwipeRefreshLayout.AddView(ListView);
			SearchAndListLinearLayout.AddView(SwipeRefreshLayout);
			contentHolder.SetContentView(SearchAndListLinearLayout);
		}

		protected virtual void InitSearchBar()
		{
			SearchViewToolBar = new SearchViewToolBar(Context)
			{
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, Resources.GetDimensionPixelSize(Resource.Dimension.default_height))
			};
		}

		protected virtual void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
		{
		}

		protected virtual void InitializeListView(ListView listView)
		{
		}

		protected override void OnShow()
		{
			// The list takes focus with its descendants blocked before the base show logic runs.
			ListView.RequestFocusBlockDescendants();
			base.OnShow();
		}


		#endregion

		protected virtual void RefreshList()
		{
			
		}

		private SwipeRefreshLayout SetUpSwipeRefreshLayout()
		{
			var swipeRefreshLayout = new SwipeRefreshLayout(Context);
			// The refresh spinner cycles through these three colours.
			var colourSchemeColours = new[]
			{
				ColorHelper.Blueprint.ToArgb(),
				ColorHelper.Aluminium.ToArgb(),
				ColorHelper.Blueprint.ToArgb()
			};
			swipeRefreshLayout.SetColorSchemeColors(colourSchemeColours);
			return swipeRefreshLayout;
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			// The handler is added on attach and removed on detach, so repeated attachment keeps a
			// single subscription.
			SwipeRefreshLayout.Refresh += RefreshList;
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			SwipeRefreshLayout.Refresh -= RefreshList;
		}

		private void RefreshList(object sender, EventArgs eventArgs)
		{
			// The spinner is stopped before RefreshList runs, so it never waits for the refresh to
			// finish.
			SwipeRefreshLayout.Refreshing = false;
			RefreshList();
		}

	}
}
