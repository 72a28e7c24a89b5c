/*
 * Drives the map page. It loads staff member locations and jobs in parallel, fills the observable
 * collections, works out bounds that enclose them and announces each change through plain events
 * for the view to handle. The job filter and map mode live in MapViewModelSettings, which is read
 * from user settings at construction and written back by the JobFilter and MapMode setters. Jobs
 * arrive page by page into a scratch list and reach Jobs in one Fill. Search and zoom actions move
 * the map by setting MapBounds and SelectedItem and raising their events. Device location updates
 * come from the main view model's event, subscribed in the constructor and removed in OnDispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.Jobs.Enumerations;

namespace JalneTia
{
    public class MapViewModel : ViewModel
    {
        #region Events

        public event EventHandler MapBoundsChanged;
        public event EventHandler SelectedItemChanged;
        public event EventHandler CurrentLocationChanged;
        public event EventHandler StaffMembersChanged;
        public event EventHandler JobsChanged;
        public event EventHandler AddressesChanged;
        /// <summary>
        /// A settable delegate rather than an event, invoked once at the end of OnLoadDefaultData
        /// after the busy indicator is hidden.
        /// </summary>
        public EventHandler OnDefaultDataLoaded { get; set; }
        #endregion

        /// <summary>
        /// Read once per instance; the JobFilter and MapMode setters save it back, but the
        /// permission downgrade in OnLoadDefaultData changes it without saving.
        /// </summary>
        private readonly MapViewModelSettings _settings = UserSettingsHelper.LoadSettings<MapViewModelSettings>();
        /// <summary>
        /// Collects every page from LoadJobsPage, so Jobs changes only once, when LoadJobsCompleted
        /// copies the gathered jobs into it.
        /// </summary>
        private readonly List<JobEntity> _tempJobs = new List<JobEntity>();
        /// <summary>
        /// Both caption dates are non-null only for the MyToday filter, and LoadJobsCompleted
        /// stamps them onto every loaded job.
        /// </summary>
        private DateTime? _appointmentCaptionDateFrom;
        private DateTime? _appointmentCaptionDateTo;
        private object _selectedItem;

        public override Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey? NavigationKey => Mellatra.Core.Application.Navigation.Enumerations.PageNavigationKey.Map;

        public MapViewModel(IWorkspace workspace) : base(workspace)
        {
            // Must be matched by the removal in OnDispose; while subscribed, the main view model
            // holds a reference to this instance and keeps calling it.
            AppContext.Current.MainViewModel.CurrentLocationUpdated += HandleCurrentLocationUpdated;
        }

        protected override void OnDispose()
        {
            AppContext.Current.MainViewModel.CurrentLocationUpdated -= HandleCurrentLocationUpdated;
        }

        /// <summary>
        /// An unchanged value is ignored. Otherwise UpdateJobFilter saves the filter and reloads
        /// jobs asynchronously, so the setter returns before the new jobs arrive.
        /// </summary>
        public JobListFilter JobFilter
        {
            get => _settings.JobFilter;
            set
            {
                if (_settings.JobFilter == value) return;
                UpdateJobFilter(value);
            }
        }

        /// <summary>
        /// Saved and announced only when the mode actually changes.
        /// </summary>
        public MapMode MapMode
        {
            get => _settings.MapMode;
            set
            {
                if (_settings.MapMode == value) return;
                _settings.MapMode = value;
                UserSettingsHelper.SaveSettings(_settings);
                RaisePropertyChanged(nameof(MapMode));
            }
        }

        public FastObservableCollection<StaffMemberEntity> StaffMembers { get; } = new FastObservableCollection<StaffMemberEntity>();
        public FastObservableCollection<JobEntity> Jobs { get; } = new FastObservableCollection<JobEntity>();
        public FastObservableCollection<GeoAddress> Addresses { get; } = new FastObservableCollection<GeoAddress>();

        /// <summary>
        /// Changed only through SetMapBounds, which also raises MapBoundsChanged.
        /// </summary>
        public GeoBounds MapBounds { get; private set; }

        public object SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        /// <summary>
        /// The editor is handed the map's Jobs collection; as an async void method, callers cannot
        /// await the edit.
        /// </summary>
        public async void EditJob(JobEntity job)
        {
            var viewModel = new JobDetailViewModel(CurrentWorkspace, Jobs, null);
            await viewModel.Edit(job);
        }

        public async void AddNewJobAtAddress(GeoAddress address)
        {
            // When the subscription check returns true, no job editor is opened.
            if (AlertIfCurrentCompanySubscriptionOverdue()) return;

            var viewModel = new JobDetailViewModel(CurrentWorkspace, Jobs, null);
            await viewModel.AddNewAtAddress(address);
        }

        public void OpenSchedulerForStaffMember(StaffMemberEntity staffMember)
        {
            var viewModel = new SchedulerViewModel(CurrentWorkspace, null);
            // The returned task is discarded, so this method returns before the scheduler has
            // finished opening.
            _ = viewModel.OpenTodayForStaffMemberAsync(staffMember.Id);
        }

        public void ZoomToStaffMember(StaffMemberEntity staffMember)
        {
            // A staff member without a location gets an alert with their name, and the map does
            // not move.
            if (!staffMember.HasLocation)
            {
                var message = string.Format(AppStrings.MapStaffMemberOfflineMessage, staffMember.FullName);
                Alert(message);
            }
            else
            {
                // A single location has zero size, so Inflate(1000, 1000) gives the map an area
                // around it to show.
                var bounds = new GeoBounds();
                bounds.AddLocation(staffMember.Location);
                bounds.Inflate(1000, 1000);

                SetMapBounds(bounds);
                SetSelectedItem(staffMember);
            }
        }

        public void ZoomToCurrentLocation()
        {
            var location = AppContext.Current.MainViewModel.CurrentLocation;

            if (location != null)
            {
                var bounds = new GeoBounds();
                bounds.AddLocation(location);
                bounds.Inflate(1000, 1000);
                SetMapBounds(bounds);
            }
            else
            {
                Alert(AppStrings.NoCurrentLocation, AppStrings.EnsureDeviceLocationEnabledMessage);
            }
        }

        public void ZoomToJob(JobEntity job)
        {
            // Without a location, the message depends on whether a site address exists. Confirming
            // opens the job editor, and cancelling does nothing.
            if (!job.HasLocation)
            {
                string message = null;
                if (string.IsNullOrEmpty(job.SiteAddress))
                {
                    message = string.Format(AppStrings.MapJobNoAddressMessage, job.JobNumber);
                }
                else
                {
                    message = string.Format(AppStrings.MapJobNoLocationMessage, job.JobNumber, job.SiteAddress);
                }
                Confirm(message, MessageBoxButtons.OKCancel, result =>
               {
                   if (!result)
                       return;
                   EditJob(job);
               });
            }
            else
            {
                var bounds = new GeoBounds();
                bounds.AddLocation(job.Location);
                bounds.Inflate(1000, 1000);

                SetMapBounds(bounds);
                SetSelectedItem(job);
            }
        }

        /// <summary>
        /// Addresses is never cleared in this class, so each address zoomed to stays in the
        /// collection. The address is added and AddressesChanged raised before the selection
        /// changes, so it is already present when SelectedItemChanged fires.
        /// </summary>
        public void ZoomToAddress(GeoAddress address)
        {
            Addresses.Add(address);

            var bounds = new GeoBounds();
            bounds.AddLocation(address.Location);
            bounds.Inflate(1000, 1000);

            SetMapBounds(bounds);
            RaiseAddressesChanged();

            SetSelectedItem(address);
        }

        private void RaiseAddressesChanged()
        {
            AddressesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// MapSearchViewModel gets DoSearchMap as its search function plus a handler for the chosen
        /// item. That handler zooms according to the item's type and ignores any other type. The
        /// analytics event is sent when search opens, not when an item is picked.
        /// </summary>
        public void SearchMap()
        {
            var viewModel = new MapSearchViewModel();
            viewModel.BeginSelectItem(DoSearchMap, selectedItem =>
            {
                switch (selectedItem)
                {
                    case StaffMemberEntity staffMember:
                        ZoomToStaffMember(staffMember);
                        break;
                    case JobEntity job:
                        ZoomToJob(job);
                        break;
                    case GeoAddress address:
                        ZoomToAddressAsync(address);
                        break;
                }
            });
            SendAnalyticsEvent(new AnalyticsEvent { Category = "Map", Label = "Search", Action = "Click" });
        }
        /// <summary>
        /// Address results are refreshed through GetUpdatedGeoAddress before zooming; a null
        /// result, or one without a location, ends the action silently.
        /// </summary>
        private async void ZoomToAddressAsync(GeoAddress geoAddress)
        {
            if (geoAddress == null) return;
            var address = await geoAddress.GetUpdatedGeoAddress();
            if (address?.Location == null) return;
            ZoomToAddress(address);
        }

        /// <summary>
        /// Replaces Jobs with the matching subset, so each call narrows the previous result and
        /// removed jobs return only on the next load. For example, 12 jobs with 5 matches leaves
        /// Jobs at 5 and sets numberOfJobs to 5.
        /// </summary>
        public void FilterJobs(Func<JobEntity, bool> filter, out int numberOfJobs)
        {
            var filteredJobs = Jobs.Where(filter).ToList();
            Jobs.Clear();
            Jobs.AddRange(filteredJobs);
            numberOfJobs = Jobs.Count;
            JobsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The text is lowercased and trimmed, and blank text calls back at once with an empty
        /// list. Otherwise three operations run as one batch, and the callback fires when the batch
        /// completes. The results come from a remote address search plus in-memory substring
        /// matches on staff names and on job number, site address and customer name. For example,
        /// "smi" matches a staff member named "Jane Smith". Result order follows the order in which
        /// the operations finish.
        /// </summary>
        private void DoSearchMap(string searchText, Action<IEnumerable> callback)
        {
            var results = new List<object>();
            searchText = searchText.ToLower().Trim();

            if (searchText == "")
            {
                callback(results);
                return;
            }

            var batch = new AsyncOperationBatch();
            batch.Completed += (sender, args) => callback(results);

            // Search addresses, staff members and jobs at the same time
            batch.Operations.Add(new AsyncOperation(async op =>
            {
                var addresses = await SearchRequests.SearchForAddress(searchText);
                if (addresses != null)
                {
                    // The three operations each add to the same list, so every AddRange happens
                    // under this lock.
                    lock (results)
                    {
                        results.AddRange(addresses);
                    }
                }
                op.RaiseOperationCompleted();
            }));

            batch.Operations.Add(new AsyncOperation(op =>
            {
                var staffMembers = StaffMembers.Where(sm => sm.FullName.ToLower().Contains(searchText));
                lock (results)
                {
                    results.AddRange(staffMembers);
                }
                op.RaiseOperationCompleted();
            }));

            batch.Operations.Add(new AsyncOperation(op =>
            {
                var jobs = Jobs.Where(j => j.JobNumber.ToLower().Contains(searchText)
                                           || (j.SiteAddress != null && j.SiteAddress.ToLower().Contains(searchText))
                                           || j.Customer.CustomerName.ToLower().Contains(searchText));
                lock (results)
                {
                    results.AddRange(jobs);
                }
                op.RaiseOperationCompleted();
            }));

            batch.Run();
        }

        /// <summary>
        /// This is called on default data load and on filter change, respectively.
        /// </summary>
        protected override async void OnLoadDefaultData()
        {
            ShowBusyIndicator(AppStrings.LoadingMap);

            if (!AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                if (_settings.JobFilter == JobListFilter.All || _settings.JobFilter == JobListFilter.AllActive)
                {
                    _settings.JobFilter = JobListFilter.MyActive;
                    RaisePropertyChanged(nameof(JobFilter));
                }
            }

            // Set before loading, because LoadJobsCompleted copies these dates onto the jobs.
            UpdateAppointmentTimeCaptionForJobDateFilter(_settings.JobFilter);

            await LoadStaffMemberLocationInfoAndJobs();

            HideBusyIndicator();

            OnDefaultDataLoaded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Clears the selection first so no stale item stays selected, then reloads staff and jobs.
        /// Unlike OnLoadDefaultData, callers can await it.
        /// </summary>
        public async Task RefreshMap()
        {
            ShowBusyIndicator(AppStrings.ReloadingMap);
            SetSelectedItem(null);
            await LoadStaffMemberLocationInfoAndJobs();
            HideBusyIndicator();
        }

        public void ShowMapLegend()
        {
            var model = new MapLegendViewModel();
            model.PresentPopover();
            SendAnalyticsEvent(new AnalyticsEvent { Category = "Map", Label = "Key", Action = "Click" });
        }

        public void ToggleBusyIndicator(bool isVisible)
        {
            if (isVisible)
                ShowBusyIndicator(AppStrings.LoadingMap);
            else HideBusyIndicator();
        }

        /// <summary>
        /// Order matters here. The caption dates must be set before LoadJobs, because the completed
        /// load stamps them onto each job. Only jobs are reloaded, and the bounds are recalculated
        /// from the new jobs plus the existing staff and device location before JobsChanged is
        /// raised.
        /// </summary>
        private async void UpdateJobFilter(JobListFilter jobFilter)
        {
            SetSelectedItem(null);

            _settings.JobFilter = jobFilter;
            UserSettingsHelper.SaveSettings(_settings);

            UpdateAppointmentTimeCaptionForJobDateFilter(jobFilter);

            RaisePropertyChanged(nameof(JobFilter));
            ShowBusyIndicator(AppStrings.LoadingMap);
            await LoadJobs();
            UpdateMapBounds();
            RaiseJobsChanged();
            HideBusyIndicator();
        }

        /// <summary>
        /// Both loads run together, and the bounds are computed only after both have finished, so
        /// they cover staff as well as jobs.
        /// </summary>
        private async Task LoadStaffMemberLocationInfoAndJobs()
        {
            // Load the staff member locations and jobs at the same time
            await Task.WhenAll(LoadStaffMemberLocationInfo(), LoadJobs());
            UpdateMapBounds();
            RaiseStaffMembersChanged();
            RaiseJobsChanged();
        }

        /// <summary>
        /// Without CanTrackStaff, StaffMembers holds only the current staff member, whose location
        /// comes from the device when one is known. With the permission, a null server response
        /// leaves StaffMembers unchanged. Otherwise every active staff member except those with the
        /// NoAccess role gets the first location row with a matching LoginId, and anyone without a
        /// match keeps their existing LocationInfo. The device location then overwrites the current
        /// user's own entry.
        /// </summary>
        private async Task LoadStaffMemberLocationInfo()
        {
            // If staff member doesn't have permission to track staff, just publish own locationInfo
            if (!AppContext.Current.StaffMember.Role.CanTrackStaff)
            {
                if (AppContext.Current.MainViewModel.CurrentLocation != null)
                    UpdateCurrentLocation(AppContext.Current.MainViewModel.CurrentLocation);

                StaffMembers.Fill(new[] { AppContext.Current.StaffMember });
                return;
            }

            // Load the latest rows from LoginLocationInfo for all staff
            var loginLocationInfos = await SystemRequests.GetCompanyStaffLocationInfo();
            if (loginLocationInfos == null) return;

            // Merge LoginLocationInfo and sync StaffMembers with new locationInfos
            var staffMembers = MellatraDomainContext.Default.ActiveStaffMembers.Where(sm => sm.RoleId != (int)Role.NoAccess).ToList();
            foreach (var staffMember in staffMembers)
            {
                var locationInfo = loginLocationInfos.FirstOrDefault(li => li.LoginId == staffMember.LoginId);
                if (locationInfo != null)
                    staffMember.LocationInfo = locationInfo;
            }

            // Sync StaffMembers and LocationInfo with CurrentLocation
            StaffMembers.Fill(staffMembers);
            if (AppContext.Current.MainViewModel.CurrentLocation != null)
                UpdateCurrentLocation(AppContext.Current.MainViewModel.CurrentLocation);
        }

        void HandleCurrentLocationUpdated(object sender, EventArgs<GeoLocation> e)
        {
            UpdateCurrentLocation(e.Item);
        }

        /// <summary>
        /// Builds a fresh LoginLocationInfo from the device fix, stamped with the current UTC time,
        /// and assigns it to the current staff member. This runs through InvokeOnMainThread, so
        /// CurrentLocationChanged handlers run on the main thread whichever thread raised the
        /// update.
        /// </summary>
        void UpdateCurrentLocation(GeoLocation location)
        {
            InvokeOnMainThread(() =>
            {
                var locationInfo = new LoginLocationInfo
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Speed = location.Speed,
                    Course = location.Course,
                    Accuracy = location.Accuracy,
                    LastUpdated = DateTime.UtcNow
                };
                AppContext.Current.StaffMember.LocationInfo = locationInfo;
                RaiseCurrentLocationChanged();
            });
        }

        private void RaiseCurrentLocationChanged()
        {
            CurrentLocationChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseStaffMembersChanged()
        {
            StaffMembersChanged?.Invoke(this, EventArgs.Empty);
        }

        private async Task LoadJobs()
        {
            await LoadJobsPage(0);
        }

        /// <summary>
        /// Fetches 500 jobs per page and recurses until the jobs gathered reach TotalJobs or a page
        /// comes back empty. For example, with TotalJobs 1200, page 0 brings the count to 500, page
        /// 1 to 1000 and page 2 to 1200, which ends the loop. Page 0 clears the scratch list first.
        /// A null response finishes with whatever has been gathered, which is an empty list when it
        /// happens on page 0.
        /// </summary>
        private async Task LoadJobsPage(int pageIndex)
        {
            if (pageIndex == 0)
            {
                _tempJobs.Clear();
            }
            var result = await JobRequests.GetJobsForMap(_settings.JobFilter, null,
                pageIndex, 500);

            if (result == null)
            {
                LoadJobsCompleted();
                return;
            }

            // Jobs are attached to the shared domain context before AttachedJobs is read into the
            // scratch list.
            result.AttachToDomainContext(MellatraDomainContext.Default);

            _tempJobs.AddRange(result.AttachedJobs);

            if (result.Jobs.Count != 0 && result.TotalJobs > _tempJobs.Count)
            {
                pageIndex++;
                await LoadJobsPage(pageIndex);
            }
            else
            {
                LoadJobsCompleted();
            }
            EndLoadingAnalytics();
        }

        /// <summary>
        /// Fill replaces the whole Jobs collection with the gathered pages, and then each job
        /// receives the current caption dates.
        /// </summary>
        private void LoadJobsCompleted()
        {
            Jobs.Fill(_tempJobs);
            UpdateJobsAppointmentTimeCaptionDate();
        }

        private void RaiseJobsChanged()
        {
            JobsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Encloses every located job, every located staff member and the device location. If none
        /// exist, the default bounds are used. If those are empty too, MapBounds keeps its previous
        /// value and no event is raised.
        /// </summary>
        private void UpdateMapBounds()
        {
            var bounds = new GeoBounds();

            foreach (var job in Jobs)
            {
                if (job.HasLocation)
                {
                    bounds.AddLocation(job.Location);
                }
            }

            foreach (var sm in StaffMembers)
            {
                if (sm.HasLocation)
                {
                    bounds.AddLocation(sm.Location);
                }
            }

            if (AppContext.Current.MainViewModel.CurrentLocation != null)
            {
                bounds.AddLocation(AppContext.Current.MainViewModel.CurrentLocation);
            }

            // If there are no locations within the bounds (bounds is empty), get the default map bounds - probably Auckland
            if (bounds.IsEmpty)
            {
                bounds = AppContext.Current.DefaultMapBounds;

                // If we didn't get a default bounds locaiton (that is, AppContext.Current.DefaultMapBounds is empty), abort updating the map bounds
                if (bounds.IsEmpty)
                {
                    return;
                }
            }

            // If width or height are zero (which means all the locations are on a straight line), inflate the bounds perpendicular to the direction the locations take
            if (bounds.Width == 0)
            {
                bounds.Inflate(0, 1000);
            }

            if (bounds.Height == 0)
            {
                bounds.Inflate(1000, 0);
            }

            SetMapBounds(bounds);
        }

        /// <summary>
        /// Raises MapBoundsChanged on every call, even when the bounds are the same.
        /// </summary>
        private void SetMapBounds(GeoBounds bounds)
        {
            MapBounds = bounds;
            RaiseMapBoundsChanged();
        }

        private void RaiseMapBoundsChanged()
        {
            MapBoundsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// SelectedItemChanged is raised on every call, even when the item has not changed,
        /// including null to clear the selection.
        /// </summary>
        private void SetSelectedItem(object item)
        {
            SelectedItem = item;
            RaiseSelectedItemChanged();
        }

        private void RaiseSelectedItemChanged()
        {
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// For MyToday, the range runs from the start to the end of AppContext's today; every other
        /// filter clears both dates.
        /// </summary>
        private void UpdateAppointmentTimeCaptionForJobDateFilter(JobListFilter jobListFilter)
        {
            if (jobListFilter == JobListFilter.MyToday)
            {
                _appointmentCaptionDateFrom = AppContext.Current.GetToday().StartOfDay();
                _appointmentCaptionDateTo = AppContext.Current.GetToday().EndOfDay();
            }
            else
            {
                _appointmentCaptionDateFrom = null;
                _appointmentCaptionDateTo = null;
            }
        }

        private void UpdateJobsAppointmentTimeCaptionDate()
        {
            // Set a different AppointmentDateFrom and AppointmentDateTo for all Jobs in the result, if any date is chosen in the jobFilter
            foreach (var job in Jobs)
            {
                job.AppointmentCaptionDateFrom = _appointmentCaptionDateFrom;
                job.AppointmentCaptionDateTo = _appointmentCaptionDateTo;
            }
        }
    }

    /// <summary>
    /// Persisted through UserSettingsHelper by MapViewModel; a fresh instance starts with the
    /// MyToday filter and Road map mode.
    /// </summary>
    public class MapViewModelSettings
    {
        public JobListFilter JobFilter { get; set; }
        public MapMode MapMode { get; set; }

        public MapViewModelSettings()
        {
            JobFilter = JobListFilter.MyToday;
            MapMode = MapMode.Road;
        }
    }
}
