/*
 * Shows the enquiry list screen: a toolbar whose title is a To Do/Done radio filter with an add
 * button beside it, a search bar, and a paged list of enquiries backed by the view model's
 * BaseEntities. User actions are passed on to the view model. Its OnEnquiryDataLoaded event
 * decides whether the list or the empty-state view is shown. The empty-state view is created in
 * the constructor but inserted beside the swipe-refresh layout only on the first data load, so the
 * base class must have built that layout by then. The handler subscribed in the constructor is
 * removed again in Dispose.
 */
using System;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Binding = JalneTia.Binding;
using View = Android.Views.View;

namespace JalneTia
{
	public class EnquiryListView : ToolBarSearchViewListView<EnquiryListViewModel>
	{
        private RadioBar _radioBarFilter;
        private NoEnquiriesView _noEnquiriesView;
        
		public EnquiryListView( MainActivity mainActivity, EnquiryListViewModel viewModel ) : base( mainActivity, viewModel )
		{
            // Unsubscribed in Dispose when disposing, so the view model's event stops holding a
            // reference to this view.
            ViewModel.OnEnquiryDataLoaded += OnOnEnquiryDataLoaded;
            
			_noEnquiriesView = new NoEnquiriesView( Context );
			// Starts Gone and without a parent; OnOnEnquiryDataLoaded attaches it to the view
			// tree.
			_noEnquiriesView.Visibility = ViewStates.Gone;
		}

		protected override void InitializeToolBar( ToolBar toolBar )
		{				
			_radioBarFilter = new RadioBar( Context );
			int height = (int)Resources.GetDimension( Resource.Dimension.radio_bar_button_height );
			
			var todoRadioButton = _radioBarFilter.AddButton( AppStrings.ToDo, null, EnquiryListFilter.ToDo, height );
			var doneRadioButton = _radioBarFilter.AddButton( AppStrings.Done, null, EnquiryListFilter.Done, height );
			
			// Each touch reports the screen name followed by a dash and the radio bar's selected
			// value.
			_radioBarFilter.Touch += ( s, e ) =>
			{
				ViewModel.SendScreenData( $"{ViewModel.ScreenName} - {_radioBarFilter.SelectedValue}" );
			};
			// These bindings belong to the radio bar, not to this view's Bindings, which is why
			// OnUnbind unbinds the radio bar separately.
			_radioBarFilter.Bindings.Add( nameof( RadioBar.SelectedValue ), ViewModel, nameof( EnquiryListViewModel.Filter ) );
			
			Bindings.Add( new Binding( ViewModel, nameof( EnquiryListViewModel.ToDoCaption ), todoRadioButton, nameof( RadioBarButton.Text ) ) );
			Bindings.Add( new Binding( ViewModel, nameof( EnquiryListViewModel.DoneCaption ), doneRadioButton, nameof( RadioBarButton.Text ) ) );

            // Layout is suspended so that setting both the right view and the title view lays the
            // toolbar out once, at ResumeLayout.
            toolBar.SuspendLayout();

            toolBar.RightView = new ToolBarButton( Context, SystemButtonType.Add,
				async ( ) =>
				{
					await ViewModel.AddNewEnquiry();
				}
			);

            toolBar.TitleView = _radioBarFilter;
            toolBar.ResumeLayout();
		}

		protected override void InitializeSearchViewToolBar( SearchViewToolBar searchViewToolBar )
		{
            searchViewToolBar.Hint = AppStrings.Search;
			searchViewToolBar.Search += ( s, e ) =>
			{
                // The search event's callback is completed only when the refresh reports back, so
                // the search request stays open until the items are reloaded.
                ViewModel.RefreshItems( result =>
				{
					e.Callback();
                } );
			};
			searchViewToolBar.Bindings.Add( nameof( SearchViewToolBar.Text ), ViewModel, nameof( EnquiryListViewModel.SearchText ), twoWay: true );
		}

		protected override void InitializeListView( ListView listView )
		{
            listView.EnableClickThrottling = true;
			listView.NoItemsHint = AppStrings.NoResults;
			listView.IsNoItemsHintVisible = true;

			// The caption is built once here from the page size, for example ShowNext followed by
			// 20 for a page size of 20; a later change to PageSize does not update it.
			listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PagingDetails.PageSize}";
			listView.Bindings.Add( nameof( ListView.IsRequestMoreItemsButtonVisible ), ViewModel, nameof( EnquiryListViewModel.IsLoadMoreVisible ) );
			listView.RequestMoreItems +=
				( s, e ) =>
				{
					ViewModel.GetMoreItems( result => e.Callback() );
				};
            
			listView.GetItemViewType +=
				( s, e ) =>
				{
					// Every row uses the same item view type.
					e.ViewType = typeof( EnquiryListItemView );
				};

			listView.ItemClick +=
				( s, e ) =>
				{
					// The cast requires every item in BaseEntities to be an EnquiryEntity; an item
					// of another type throws InvalidCastException here.
					var enquiry = (EnquiryEntity)e.Item;
					ViewModel.EditEnquiry( enquiry );
				};

			// Assigned only after all the handlers above are attached.
			listView.ItemsSource = ViewModel.BaseEntities;
		}

		private void OnOnEnquiryDataLoaded( object sender, EventArgs e )
        {
            // Android throws when adding a view that already has a parent, so it is added only on
            // the first load; it goes into the swipe-refresh layout's parent so it can stand in
            // place of the list.
            if ( _noEnquiriesView.Parent == null )
            {
                ( (ViewGroup)SwipeRefreshLayout.Parent ).AddView( _noEnquiriesView );
            }
            SetupScreenElementsVisibility();
        }

		protected override void RefreshList()
		{
			ViewModel.RefreshItems();
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();
			base.OnShow();
		}

		protected override void OnHide()
		{
			// Coach mark updates are switched off and existing marks cleared before the base hide
			// runs.
			CoachMarkViewManager.UpdatesEnabled = false;
			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		private void SetupScreenElementsVisibility()
		{
			// Both views are hidden first, so when the enquiry engine is not set up the screen
			// shows neither of them.
			SwipeRefreshLayout.Visibility = ViewStates.Gone;
            _noEnquiriesView.Visibility = ViewStates.Gone;
		    
            if ( !AppContext.Current.SystemOptions.IsEnquiryEngineSetUp )
            {
                return;
		    }

            // Search text keeps the list visible even with no results, so the no-results hint
            // appears and the search field stays usable. Only an empty list with no search text
            // shows the empty-state view, chosen by the current filter, and search is disabled.
            if ( ViewModel.BaseEntities.Any() || SearchViewToolBar.Text != string.Empty )
            {
                SwipeRefreshLayout.Visibility = ViewStates.Visible;
                SearchViewToolBar.SearchFieldEnabled = true;
            } 
            else
            {
                _noEnquiriesView.SetNoEnquiriesViewType( ViewModel.Filter );
                _noEnquiriesView.Visibility = ViewStates.Visible;
                SearchViewToolBar.SearchFieldEnabled = false;
            }
		}

        protected override void OnUnbind()
		{
			// Releases the radio bar's own bindings before the base unbinds the rest.
			_radioBarFilter.Unbind();
			base.OnUnbind();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
                ViewModel.OnEnquiryDataLoaded -= OnOnEnquiryDataLoaded;
			}
			base.Dispose( disposing );
		}
	}
}
