/*
 * Hosts the map screen in a master-detail workspace, with the map list as master and the map
 * detail as detail. The busy indicator is turned on at construction and turned off when the detail
 * view first reports the map ready, or when the view is unbound. On phones the list starts hidden
 * and is toggled by the hamburger button or after a list tap. Each toggle also passes the new list
 * state to the detail view's ToggleToolbarVisibility.
 */
using System;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Views;

namespace JalneTia
{
	public class MapView : MonoDroidView<MapViewModel>
	{
		readonly MonoDroidMasterDetailWorkspace _masterDetailController;
		readonly MapDetailView _mapDetailView;

        public MapView(MainActivity mainActivity, MapViewModel viewModel) : base(mainActivity, viewModel)
		{
            // This only subscribes to the default data load; the location permission request waits
            // until that data has loaded.
            RequestLocationPermissions();
			ViewModel.ToggleBusyIndicator(true);

			var mapListView = new MapListView(MainActivity, ViewModel);
			_mapDetailView = new MapDetailView(mainActivity, ViewModel, false);
			_mapDetailView.OnMapReady += OnMapReady;

			_masterDetailController = new MonoDroidMasterDetailWorkspace(Context);
			SetContentView(_masterDetailController);
			_masterDetailController.MasterWorkspace.PushView(mapListView);
			_masterDetailController.DetailWorkspace.PushView(_mapDetailView);

			if (DeviceType == DeviceType.Phone)
                SetupPhoneListViewToggle();

            mapListView.OnAfterItemClicked += HandleOnAfterListItemClicked;

			_mapDetailView.InitializeMap();
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

			try
			{
				// Inflating the map may throw; any exception goes to ExceptionHelper instead of
				// propagating out of OnAttachedToWindow.
				_mapDetailView.InflateMapIntoView();
			}
            catch (Exception ex)
			{
                ExceptionHelper.HandleException(ex);
            }
		}

		void OnMapReady(object sender, EventArgs e)
		{
			ViewModel.ToggleBusyIndicator(false);
			// Unsubscribing here means only the first ready notification clears the busy
			// indicator.
			_mapDetailView.OnMapReady -= OnMapReady;
		}

        void RequestLocationPermissions()
        {
            ViewModel.OnDefaultDataLoaded += OnMapDataLoaded;
        }

        void OnMapDataLoaded(object sender, EventArgs e)
        {
            // Runs on the main thread and hands LocationService.Start to the coarse-location
            // requestor as its callback; the handler then unsubscribes, so this happens once.
            ServiceManager.ThreadingService.InvokeOnMainThread(() => new PermissionsRequestor(MainActivity, Manifest.Permission.AccessCoarseLocation).RequestPermission(ServiceManager.Current.LocationService.Start));
            ViewModel.OnDefaultDataLoaded -= OnMapDataLoaded;
        }

        void SetupPhoneListViewToggle()
		{
			_masterDetailController.MasterWorkspace.Visibility = ViewStates.Gone;

			_mapDetailView.OnHamburgerClick += HandleHamburgerClick;
		}

	    void HandleOnAfterListItemClicked(object sender, bool e)
		{
            if (!e)
                return;

			if (DeviceType == DeviceType.Phone)
                ToggleDrawerAnimation();
		}

		void HandleHamburgerClick(object sender, EventArgs e)
		{
			ToggleDrawerAnimation();
		    // Visibility is read after the toggle, so "Opened" means the list is now visible.
		    var action = _masterDetailController.MasterWorkspace.Visibility == ViewStates.Visible ? "Opened" : "Closed";
            ViewModel.SendAnalyticsEvent(new AnalyticsEvent() { Category = "Map", Label = "Filter", Action = action });
		}
        
		void ToggleDrawerAnimation()
		{
            var isShown = _masterDetailController.MasterWorkspace.Visibility == ViewStates.Visible;
			_masterDetailController.MasterWorkspace.Visibility = isShown ? ViewStates.Gone : ViewStates.Visible;

            _mapDetailView.ToggleToolbarVisibility(!isShown);
		}

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }

        protected override void OnUnbind()
		{
			ViewModel.ToggleBusyIndicator(false);

			if (DeviceType == DeviceType.Phone)
				_mapDetailView.OnHamburgerClick -= HandleHamburgerClick;

			_mapDetailView.Dispose();
			base.OnUnbind();
		}
	}
}
