/*
 * Shows staff members, jobs and addresses as markers on a Google map and keeps them in step with a
 * MapViewModel. The constructor subscribes to the view model's change events. InitializeMap then
 * builds the layout, toolbar and floating button, and InflateMapIntoView places the map fragment
 * and asks for the map. When MapControl reports the map ready and then loaded, the view hooks
 * marker and info-window clicks and starts applying map bounds. The three annotation lists are
 * rebuilt from the view model and shared by the click handlers, selection restore and region
 * fitting. OnUnbind disposes the map control and removes the view-model subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Extensions;
using JalneTia.Services;
using JalneTia.Views.Map;

namespace JalneTia
{
    public class MapDetailView : MonoDroidView<MapViewModel>, GoogleMap.IInfoWindowAdapter
    {
        private ToolBar _toolBar;
        private MapFragment _mapFragment;
        private FloatingActionButton _mapFab;
        private readonly bool _hideToolBar;
        /// <summary>
        /// One-shot flag set by a floating-button click; the next UpdateMapBounds uses the view
        /// model's bounds unchanged instead of widening them to fit markers, then clears it.
        /// </summary>
        private bool _isZoomToCurrentLocation;
        private readonly MapControl _mapControl;
        private ImageButton _searchButton;

        public event EventHandler OnHamburgerClick;
        public event EventHandler OnMapReady;

        /// <summary>
        /// Minimum gap a tap on the legend or search button must exceed to be accepted;
        /// ShouldAllowTap compares against it.
        /// </summary>
        private long _millisecondsBetweenTaps = 600;
        /// <summary>
        /// DateTime.MinValue marks a button that has never been tapped, which ShouldAllowTap treats
        /// as an immediate accept.
        /// </summary>
        private DateTime _lastTimeLegendTapped = DateTime.MinValue;
        private DateTime _lastTimeSearchTapped = DateTime.MinValue;

        /// <summary>
        /// Carries both the accept decision and the new last-tap time, because ShouldAllowTap
        /// receives the stored time by value and the caller must write it back.
        /// </summary>
        private class TapRequestReturn
        {
            public bool ShouldTap { get; }
            public DateTime LastTapTime { get; }

            public TapRequestReturn(bool shouldTap, DateTime lastTapTime)
            {
                ShouldTap = shouldTap;
                LastTapTime = lastTapTime;
            }
        }

        /// <summary>
        /// Annotations currently on the map, one list per kind, rebuilt whenever the view model
        /// raises the matching change event; they are the only route from a clicked marker back to
        /// its entity.
        /// </summary>
        private readonly System.Collections.Generic.List<StaffMemberAnnotation> _staffMemberAnnotations =
            new System.Collections.Generic.List<StaffMemberAnnotation>();

        private readonly System.Collections.Generic.List<JobAnnotation> _jobAnnotations =
            new System.Collections.Generic.List<JobAnnotation>();

        private readonly System.Collections.Generic.List<AddressAnnotation> _addressAnnotations =
            new System.Collections.Generic.List<AddressAnnotation>();

        /// <summary>
        /// View-model handlers are attached here and only removed in OnUnbind, so change events can
        /// arrive before the map is inflated.
        /// </summary>
        public MapDetailView(MainActivity mainActivity, MapViewModel viewModel, bool hideToolBar = false)
            : base(mainActivity, viewModel)
        {
            _hideToolBar = hideToolBar;
            HandleViewModelEvents();
            _mapControl = new MapControl(MainActivity);
        }

        /// <summary>
        /// SetContentView must run before the FindViewById calls, and InitializeFab depends on
        /// _mapFab having been found just before it.
        /// </summary>
        public void InitializeMap()
        {
            SetContentView(Resource.Layout.map_view);
            InitializeToolBar();
            _mapFab = FindViewById<FloatingActionButton>(Resource.Id.mapFloatingActionButton);
            InitializeFab();
            ViewModel.Navigating = async () => await _mapFab.Hide();
            // Hides the button only when this view is the workspace's current view, so finalising
            // another view leaves it alone.
            ViewModel.Workspace.FinaliseCurrentView += async () =>
            {
                if (this == Workspace.CurrentView)
                {
                    await _mapFab.Hide();
                }
            };
        }

        /// <summary>
        /// Removes any leftover map view, then puts the single cached MapFragment into the
        /// container under the tag "map", which ClearExistingMapFragment searches for on the next
        /// call. If the container is not in the activity's layout the method stops before creating
        /// or requesting anything.
        /// </summary>
        public void InflateMapIntoView()
        {
            ClearExistingMapFragment();

            var mapContainer = MainActivity.FindViewById(Resource.Id.mapFragmentContainer);
            if (mapContainer == null)
                return;

            if (_mapFragment == null)
            {
                _mapFragment = _mapControl.InitializeMapFragment();
            }

            var fragmentManager = MainActivity.FragmentManager;
            var fragmentTransaction = fragmentManager.BeginTransaction();
            fragmentTransaction.Replace(Resource.Id.mapFragmentContainer, _mapFragment, "map");
            // CommitNow exists from API 24; older versions commit and then flush pending
            // transactions, so in both branches the fragment is attached before GetMapAsync runs.
            if ((int) Build.VERSION.SdkInt >= 24)
            {
                fragmentTransaction.CommitNow();
            }
            else
            {
                fragmentTransaction.Commit();
                fragmentManager.ExecutePendingTransactions();
            }

            _mapControl.GetMapAsync();
        }

        /// <summary>
        /// Only detaches the fragment's view from its parent; the fragment itself stays registered
        /// and is replaced by the transaction in InflateMapIntoView.
        /// </summary>
        private void ClearExistingMapFragment()
        {
            var existingFragment = MainActivity.FragmentManager.FindFragmentByTag<MapFragment>("map");
            if (existingFragment == null)
                return;

            // We need to remove the view directly because the fragment may still be hanging around
            (existingFragment.View?.Parent as ViewGroup)?.RemoveView(existingFragment.View);
        }

        private void InitializeToolBar()
        {
            _toolBar = FindViewById<ToolBar>(Resource.Id.mapToolBar);

            // With the toolbar hidden, CreateToolbar never runs, so _searchButton stays null and
            // ToggleToolbarVisibility skips the toolbar parts.
            if (_hideToolBar)
            {
                _toolBar.Visibility = ViewStates.Gone;
                return;
            }

            CreateToolbar();
        }

        /// <summary>
        /// Builds three groups for the toolbar: hamburger (phones only) and search on the left, the
        /// Navigation/Aerial radio bar in the centre, and the legend on the right.
        /// </summary>
        private void CreateToolbar()
        {
            System.Collections.Generic.List<View> leftButtons = new System.Collections.Generic.List<View>();
            System.Collections.Generic.List<View> rightButtons = new System.Collections.Generic.List<View>();
            System.Collections.Generic.List<View> centreViews = new System.Collections.Generic.List<View>();

            if (DeviceType == DeviceType.Phone)
                AddHamburgerButton(leftButtons);

            var bubblePadding = (int) Resources.GetDimension(Resource.Dimension.small_padding);
            var radioBar = new RadioBar(Context);
            radioBar.AddButton(AppStrings.MapNavCaption, () => { ViewModel.MapMode = MapMode.Navigation; } , MapMode.Navigation,
                bubblePadding, true);
            radioBar.AddButton(AppStrings.Aerial, () => { ViewModel.MapMode = MapMode.Aerial; } , MapMode.Aerial,
                bubblePadding);
            // The initial selection mirrors the current MapMode; any value other than Navigation
            // selects Aerial.
            radioBar.SelectedValue = ViewModel.MapMode == MapMode.Navigation ? (object) MapMode.Navigation : MapMode.Aerial;
            // The binding pushes MapMode into the map control's Mode, while the property-changed
            // handler restyles the floating button for the same change.
            Bindings.Add(new Binding(ViewModel, "MapMode", _mapControl, "Mode"));
            ViewModel.PropertyChanged += HandleMapModePropertyChanged;
            centreViews.Add(radioBar);

            var legendButton = new ImageButton(Context) {Background = null};
            legendButton.SetImageResource(Resource.Drawable.map_legend_icon);
            // Reacts only to the finger lifting (via CallTouchActionUp) and is throttled with its
            // own timestamp, so rapid taps on the legend do not open it twice.
            legendButton.Touch += (s, e) =>
            {
                CallTouchActionUp(e, () =>
                {
                    var returnData = ShouldAllowTap(_lastTimeLegendTapped);
                    _lastTimeLegendTapped = returnData.LastTapTime;
                    if (!returnData.ShouldTap)
                        return;

                    // Records the touched view before showing the legend, in the same way as the
                    // search button below.
                    MainActivity.LastTouchInfo.View = legendButton;
                    ViewModel.ShowMapLegend();
                });
            };

            _searchButton = new ImageButton(Context) {Background = null};
            _searchButton.SetImageResource(Resource.Drawable.map_search_icon);
            _searchButton.Touch += (s, e) =>
            {
                CallTouchActionUp(e, () =>
                {
                    var returnData = ShouldAllowTap(_lastTimeSearchTapped);
                    _lastTimeSearchTapped = returnData.LastTapTime;
                    if (!returnData.ShouldTap)
                        return;

                    MainActivity.LastTouchInfo.View = _searchButton;
                    ViewModel.SearchMap();
                });
            };

            rightButtons.Add(legendButton);
            leftButtons.Add(_searchButton);

            _toolBar.CentreViews = centreViews;
            _toolBar.LeftViews = leftButtons;
            _toolBar.RightViews = rightButtons;
            _toolBar.EqualSpacing = true;
        }

        /// <summary>
        /// Phones show the centre, right and search views only while the drawer is closed; tablets
        /// always show them; any other device type hides them. Equal spacing and the floating
        /// button follow the drawer state even when the toolbar is hidden.
        /// </summary>
        public void ToggleToolbarVisibility(bool isDrawerVisible)
        {
            var visibility = false;
            var deviceType = ServiceManager.Current.DeviceService.DeviceType;

            if (deviceType == DeviceType.Phone && !isDrawerVisible)
                visibility = true;
            else if (deviceType == DeviceType.Tablet)
                visibility = true;

            if (!_hideToolBar)
            {
                _toolBar.CentreView.Visibility = visibility ? ViewStates.Visible : ViewStates.Gone;
                _toolBar.RightView.Visibility = visibility ? ViewStates.Visible : ViewStates.Gone;
                _searchButton.Visibility = visibility ? ViewStates.Visible : ViewStates.Gone;
            }
            _toolBar.EqualSpacing = !isDrawerVisible;
            if (_mapFab != null)
                _mapFab.Visibility = isDrawerVisible ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Restyles the button with animation only when MapMode changes, ignoring other view-model
        /// properties.
        /// </summary>
        private void HandleMapModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MapViewModel.MapMode))
                SetFabColors(true);
        }

        private void InitializeFab()
        {
            // Sets the one-shot flag before asking the view model to zoom, so the bounds update
            // that follows is not widened to fit markers.
            _mapFab.Click += (s, e) =>
            {
                _isZoomToCurrentLocation = true;
                ViewModel.ZoomToCurrentLocation();
            };

            SetFabColors();
        }

        /// <summary>
        /// With animate, the button is hidden, recoloured for the map mode and shown again; without
        /// it, colours change in place. A mode other than Navigation or Aerial leaves the colours
        /// unchanged.
        /// </summary>
        private async void SetFabColors(bool animate = false)
        {
            if (animate)
                await _mapFab.Hide();

            switch (ViewModel.MapMode)
            {
                case MapMode.Navigation:
                    _mapFab.ColorNormal = ColorHelper.White;
                    _mapFab.ColorPressed = ColorHelper.BlueprintLight;
                    _mapFab.ColorRipple = ColorHelper.White;
                    _mapFab.SetImageResource(Resource.Drawable.map_current_location_icon);
                    break;
                case MapMode.Aerial:
                    _mapFab.ColorNormal = ColorHelper.Blueprint;
                    _mapFab.ColorPressed = ColorHelper.BlueprintDark;
                    _mapFab.ColorRipple = ColorHelper.BlueprintLight;
                    _mapFab.SetImageResource(Resource.Drawable.map_current_location_icon_white);
                    break;
            }

            if (animate) await _mapFab.Show(true);
        }

        protected override async void OnShow()
        {
            await _mapFab.Show(true);
            base.OnShow();
        }

        /// <summary>
        /// Accepts the first tap ever (diff 0) or any tap more than 600 ms after the previous one.
        /// The returned time is always now, even for a rejected tap, so a tap at 0 ms, then 400 ms,
        /// then 800 ms accepts only the first: each rejected tap restarts the window.
        /// </summary>
        private TapRequestReturn ShouldAllowTap(DateTime lastTapTime)
        {
            var tapTime = DateTime.Now;

            if (lastTapTime == DateTime.MinValue)
                lastTapTime = tapTime;

            var millisecondDiff = (tapTime - lastTapTime).TotalMilliseconds;
            lastTapTime = DateTime.Now;
            return new TapRequestReturn(millisecondDiff == 0 || millisecondDiff > _millisecondsBetweenTaps, lastTapTime);
        }

        /// <summary>
        /// Tablets get a fixed 125, phones 65 scaled by screen density; at density 2.0 a phone gets
        /// 130.
        /// </summary>
        private int GetMapTypeControlWidth()
        {
            return
                (int)
                (DeviceType == DeviceType.Tablet ? 125 : 65*MainActivity.Resources.DisplayMetrics.Density);
        }


        private void AddHamburgerButton(System.Collections.Generic.List<View> leftButtons)
        {
            var hamburgerButton = new ImageButton(Context) {Background = null};
            hamburgerButton.SetImageResource(Resource.Drawable.ic_menu_white);
            hamburgerButton.Touch += (s, e) => { CallTouchActionUp(e, () => { OnHamburgerClick?.Invoke(this, EventArgs.Empty); }); };
            leftButtons.Add(hamburgerButton);
        }

        /// <summary>
        /// Returning null makes the Google Maps adapter fall back to its default frame and ask
        /// GetInfoContents for the body.
        /// </summary>
        public View GetInfoWindow(Marker marker)
        {
            return null;
        }

        /// <summary>
        /// Builds the info body from the annotation behind the marker; a marker with no matching
        /// annotation gets null, which leaves the default info window.
        /// </summary>
        public View GetInfoContents(Marker marker)
        {
            var selectedAnotation = GetAnnotationByMarker(marker);
            return selectedAnotation == null
                ? null
                : new MapInfoWindow(Context, selectedAnotation.Title, selectedAnotation.SubTitle,
                    selectedAnotation.TitleTextSize, selectedAnotation.SubTitleTextSize,
                    MainActivity.Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Sets the selection and highlights it with animation directly, without waiting for a
        /// SelectedItemChanged event.
        /// </summary>
        public void SelectMarker(object item)
        {
            ViewModel.SelectedItem = item;
            UpdateSelectedItem(true);
        }

        /// <summary>
        /// Wires the map once: this view becomes the info-window adapter, marker and info-window
        /// clicks are hooked, OnMapReady is raised, and the handler unsubscribes itself.
        /// </summary>
        private void HandleMapIsReady(object sender, GoogleMap e)
        {
            e.SetInfoWindowAdapter(this);
            e.MarkerClick += HandleMarkerClick;
            e.InfoWindowClick += HandleInfoWindowClick;
            OnMapReady?.Invoke(this, EventArgs.Empty);
            _mapControl.OnMapIsReady -= HandleMapIsReady;
        }

        /// <summary>
        /// Map control listeners are attached on each attach to the window; both handlers remove
        /// themselves after firing once.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            AttachMapControlListeners();
            base.OnAttachedToWindow();
        }

        private void AttachMapControlListeners()
        {
            if (_mapControl == null)
                return;

            _mapControl.OnMapIsReady += HandleMapIsReady;
            _mapControl.OnMapIsLoaded += OnMapIsLoaded;
        }

        /// <summary>
        /// Applies the current bounds once the map has loaded, and only then starts listening for
        /// bounds changes, so earlier changes are not applied to an unloaded map.
        /// </summary>
        private void OnMapIsLoaded()
        {
            UpdateMapBounds();
            ViewModel.MapBoundsChanged += HandleMapBoundsChange;
            if (_mapControl != null) _mapControl.OnMapIsLoaded -= OnMapIsLoaded;
        }

        /// <summary>
        /// Chooses by annotation type: a staff member opens the scheduler, a job opens for editing,
        /// and anything else is treated as an address and starts a new job there.
        /// </summary>
        private void HandleInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            var selectedAnotation = GetAnnotationByMarker(e.Marker);
            if (selectedAnotation == null)
                return;

            if (selectedAnotation is StaffMemberAnnotation)
            {
                OpenStaffMemberScheduler(selectedAnotation);
                return;
            }

            if (selectedAnotation is JobAnnotation)
            {
                ViewModel.EditJob((JobEntity)selectedAnotation.Entity);
                return;
            }

            ViewModel.AddNewJobAtAddress((GeoAddress)selectedAnotation.Entity);
        }

        private void OpenStaffMemberScheduler(IMapAnnotation annotation)
        {
            // The scheduler is opened through the main-thread dispatcher rather than directly in
            // the click handler.
            ServiceManager.Current.ThreadingService.BeginInvokeOnMainThread(
                 () => ViewModel.OpenSchedulerForStaffMember((StaffMemberEntity)annotation.Entity));
        }

        private void HandleStaffMembersChanged(object sender, EventArgs e)
        {
            UpdateStaffMemberAnnotations();
        }

        /// <summary>
        /// Chooses by the entity behind the marker and zooms the map to that staff member, job or
        /// address.
        /// </summary>
        private void HandleMarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            var selectedAnotation = GetAnnotationByMarker(e.Marker);
            if (selectedAnotation == null)
                return;

            if (selectedAnotation.Entity is StaffMemberEntity)
            {
                ViewModel.ZoomToStaffMember((StaffMemberEntity)selectedAnotation.Entity);
                return;
            }

            if (selectedAnotation.Entity is JobEntity)
            {
                ViewModel.ZoomToJob((JobEntity)selectedAnotation.Entity);
                return;
            }

            ViewModel.ZoomToAddress((GeoAddress)selectedAnotation.Entity);
        }

        private void HandleViewModelEvents()
        {
            ViewModel.SelectedItemChanged += HandleSelectedItemChanged;
            ViewModel.CurrentLocationChanged += HandleCurrentLocationChanged;
            ViewModel.StaffMembersChanged += HandleStaffMembersChanged;
            ViewModel.JobsChanged += HandleJobsChanged;
            ViewModel.AddressesChanged += HandleAddressesChanged;
        }

        /// <summary>
        /// Also removes the bounds handler, which is attached later, in OnMapIsLoaded, rather than
        /// in HandleViewModelEvents.
        /// </summary>
        private void DetachViewModelEventsHandler()
        {
            ViewModel.MapBoundsChanged -= HandleMapBoundsChange;
            ViewModel.SelectedItemChanged -= HandleSelectedItemChanged;
            ViewModel.CurrentLocationChanged -= HandleCurrentLocationChanged;
            ViewModel.StaffMembersChanged -= HandleStaffMembersChanged;
            ViewModel.JobsChanged -= HandleJobsChanged;
            ViewModel.AddressesChanged -= HandleAddressesChanged;
        }

        /// <summary>
        /// Data changes rebuild markers with the drop animation on.
        /// </summary>
        private void HandleAddressesChanged(object sender, EventArgs e)
        {
            UpdateAddressAnnotations(true);
        }

        private void HandleJobsChanged(object sender, EventArgs e)
        {
            UpdateJobAnnotations(true);
        }

        private void HandleCurrentLocationChanged(object sender, EventArgs e)
        {
            UpdateCurrentUserAnnotation();
        }

        private void HandleSelectedItemChanged(object sender, EventArgs e)
        {
            UpdateSelectedItem(true);
        }

        private void HandleMapBoundsChange(object sender, EventArgs e)
        {
            UpdateMapBounds();
        }

        private void HandleOnMapLoaded()
        {
            UpdateMapBounds();
            _mapControl.OnMapIsLoaded -= HandleOnMapLoaded;
        }

        private void JobAnotationSelected(JobEntity job)
        {
            ViewModel.SelectedItem = job;
        }

        private void JobAnotationDeselected(JobEntity job)
        {
            if (ViewModel.SelectedItem == job)
                ViewModel.SelectedItem = null;
        }

        private void JobAnotationEdited(JobEntity job)
        {
            ViewModel.EditJob(job);
        }

        /// <summary>
        /// Removes every existing job marker from the map before rebuilding from ViewModel.Jobs;
        /// jobs without a location get no annotation. The selection is then reapplied without
        /// animation, since the selected marker was replaced.
        /// </summary>
        private void UpdateJobAnnotations(bool animateDrop)
        {
            _jobAnnotations.ForEach(a => a.ItemMarker?.Remove());
            _jobAnnotations.Clear();

            foreach (var job in ViewModel.Jobs)
            {
                if (job.HasLocation)
                {
                    var annotation = new JobAnnotation(job, _mapControl)
                    {
                        AnimateDrop = animateDrop,
                        OnEdit = JobAnotationEdited,
                        OnSelected = JobAnotationSelected,
                        OnDeselected = JobAnotationDeselected
                    };

                    _jobAnnotations.Add(annotation);
                }
            }

            UpdateSelectedItem(false);
        }

        private void UpdateAddressAnnotations(bool animateDrop)
        {
            _addressAnnotations.ForEach(a => a.ItemMarker?.Remove());
            _addressAnnotations.Clear();

            // Every address gets an annotation; unlike jobs and staff, there is no location check
            // here.
            foreach (var address in ViewModel.Addresses)
            {
                var annotation = new AddressAnnotation(address, _mapControl)
                {
                    AnimateDrop = animateDrop,
                    OnEdit = AddressAnotationEdited
                };

                _addressAnnotations.Add(annotation);
            }

            UpdateSelectedItem(false);
        }

        /// <summary>
        /// Old markers are removed before the role check, so a role that cannot track staff ends
        /// with no staff markers at all.
        /// </summary>
        private void UpdateStaffMemberAnnotations()
        {
            _staffMemberAnnotations.ForEach(a => a.ItemMarker?.Remove());
            _staffMemberAnnotations.Clear();

            if (!AppContext.Current.StaffMember.Role.CanTrackStaff)
                return;

            foreach (var member in ViewModel.StaffMembers)
            {
                if (member.HasLocation)
                {
                    var annotation = new StaffMemberAnnotation(member, ViewModel.IsSoleTrader, _mapControl);
                    _staffMemberAnnotations.Add(annotation);
                }
            }

            UpdateSelectedItem(false);
        }

        /// <summary>
        /// Replaces only the current user's annotation, adding it even if the user was not in the
        /// list and regardless of the staff-tracking role. OnDeselected is cleared on the old
        /// annotation before its marker is removed.
        /// </summary>
        private void UpdateCurrentUserAnnotation()
        {
            var currentUser = AppContext.Current.StaffMember;
            var currentUserAnnotation = _staffMemberAnnotations.FirstOrDefault(a => a.Item == currentUser);

            if (currentUserAnnotation != null)
            {
                currentUserAnnotation.OnDeselected = null;
                currentUserAnnotation.ItemMarker?.Remove();
                _staffMemberAnnotations.Remove(currentUserAnnotation);
            }

            currentUserAnnotation = new StaffMemberAnnotation(currentUser, ViewModel.IsSoleTrader, _mapControl);
            _staffMemberAnnotations.Add(currentUserAnnotation);
            UpdateSelectedItem(false);
        }

        /// <summary>
        /// Finds the annotation for ViewModel.SelectedItem and selects its marker. Staff and
        /// addresses match by reference, jobs by Id, so a rebuilt job entity with the same Id still
        /// matches. A null or unmatched selection deselects any selected markers instead.
        /// </summary>
        private void UpdateSelectedItem(bool animate)
        {
            IMapAnnotation annotation = null;
            Marker marker = null;

            if (ViewModel.SelectedItem is StaffMemberEntity)
            {
                annotation = _staffMemberAnnotations.FirstOrDefault(a => a.Item == ViewModel.SelectedItem);
                if (annotation != null)
                    marker = ((StaffMemberAnnotation)annotation).ItemMarker;
            }
            else if (ViewModel.SelectedItem is JobEntity)
            {
                var job = (JobEntity)ViewModel.SelectedItem;
                annotation = _jobAnnotations.FirstOrDefault(a => a.Item.Id == job.Id);
                if (annotation != null)
                    marker = ((JobAnnotation)annotation).ItemMarker;
            }
            else
            {
                annotation = _addressAnnotations.FirstOrDefault(a => a.Item == ViewModel.SelectedItem);
                if (annotation != null)
                    marker = ((AddressAnnotation)annotation).ItemMarker;
            }

            if (annotation == null)
            {
                if (_mapControl.SelectedMarkers != null)
                {
                    _mapControl.DeselectMarkers(_mapControl.SelectedMarkers);
                }
                return;
            }

            _mapControl.SelectMarker(marker, animate);
        }

        private void AddressAnotationEdited(GeoAddress address)
        {
            ViewModel.AddNewJobAtAddress(address);
        }

        /// <summary>
        /// Takes the view model's bounds as adjusted by the map control, widens them to include
        /// markers unless a current-location zoom was requested, and applies the result.
        /// </summary>
        private void UpdateMapBounds()
        {
            var bounds = _mapControl?.GetUpdatedMapBounds(ViewModel.MapBounds);
            var region = _isZoomToCurrentLocation ? bounds : GetRegionWithMarkers(bounds);
            _isZoomToCurrentLocation = false;
            _mapControl?.SetMapRegion(region);
        }

        /// <summary>
        /// Collects staff positions (if the role can track staff), job positions (if the role can
        /// access jobs) and the positions of address markers already on the map. With two or more
        /// points the region starts as a point at the first one and MapControl fits it to all of
        /// them. Otherwise non-zero bounds pass through unchanged, and bounds centred on (0, 0) are
        /// re-centred on the single point, or left at 0, 0 when there is none.
        /// </summary>
        private LatLngBounds GetRegionWithMarkers(LatLngBounds bounds)
        {
            var markers = new System.Collections.Generic.List<LatLng>();
            if (AppContext.Current.StaffMember.Role.CanTrackStaff)
            {
                markers.AddRange(
                    ViewModel.StaffMembers.Where(s => s.HasLocation).Select(l => l.Location.ToLatLng()));

            }

            if (AppContext.Current.StaffMember.Role.CanAccessJobs)
            {
                markers.AddRange(
                    ViewModel.Jobs.Where(j => j.HasLocation).Select(l => l.Location.ToLatLng()));
            }

            markers.AddRange(_addressAnnotations.Select(a => a.ItemMarker?.Position));

            if (markers.Count > 1)
            {
                var extendBounds = new LatLngBounds(markers.FirstOrDefault(), markers.FirstOrDefault());
                return _mapControl?.GetMinimumMapBounds(extendBounds, markers);
            }

            if (!bounds.Center.Equals(new LatLng(0, 0)))
                return bounds;

            bounds.Center.Latitude = markers.FirstOrDefault()?.Latitude ?? 0;
            bounds.Center.Longitude = markers.FirstOrDefault()?.Longitude ?? 0;
            return bounds;
        }

        /// <summary>
        /// Ignores every touch action except the finger lifting. The registered point uses the
        /// event's coordinates relative to the touched view.
        /// </summary>
        private void CallTouchActionUp(View.TouchEventArgs e, Action callback)
        {
            if (e.Event.Action != MotionEventActions.Up)
                return;

            MainActivity.RegisterTouchInfo(new TouchInfo(this, new PointF(e.Event.GetX(), e.Event.GetY())));
            callback?.Invoke();
        }

        /// <summary>
        /// The map control is disposed before the view-model handlers are detached.
        /// </summary>
        protected override void OnUnbind()
        {
            _mapControl?.Dispose();
            DetachViewModelEventsHandler();
            base.OnUnbind();
        }

        /// <summary>
        /// Searches staff, then job, then address annotations for one whose marker Id equals the
        /// given marker's, returning the first match in that order, or null when none matches.
        /// </summary>
        private IMapAnnotation GetAnnotationByMarker(Marker marker)
        {
            IMapAnnotation selectedAnotation = null;

            if (_staffMemberAnnotations.Any(sa => sa.ItemMarker.Id == marker.Id))
            {
                selectedAnotation =
                    _staffMemberAnnotations.First(sa => sa.ItemMarker.Id == marker.Id);
            }
            else if (_jobAnnotations.Any(sa => sa.ItemMarker.Id == marker.Id))
            {
                selectedAnotation = _jobAnnotations.First(sa => sa.ItemMarker.Id == marker.Id);
            }
            else if (_addressAnnotations.Any(sa => sa.ItemMarker.Id == marker.Id))
            {
                selectedAnotation =
                    _addressAnnotations.First(sa => sa.ItemMarker.Id == marker.Id);
            }

            return selectedAnotation;
        }
    }
}
