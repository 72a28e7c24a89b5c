/*
 * Hosts the signed-in shell: a header, a workspace that shows the current screen, a bottom
 * navigation bar and a trial button. Login and logout switch ShowOnlyWorkspace, which is also
 * bound from the view model, and UpdateViewsVisibility turns that flag, the current view and the
 * keyboard state into header and tab bar visibility. The navigation bar is rebuilt from
 * NavButtonList whenever the view model asks or a login happens, and each Add method adds its
 * button only if the staff role or a feature flag allows it. Workspace view changes keep the
 * checked tab in step with the shown screen. ShowBanner fades a banner popup in, holds it and
 * fades it out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

using Android;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;

using AndroidX.Core.Content;

using Lottie.Forms.Droid;

using Xamarin.Forms.Internals;

using Rectangle = System.Drawing.Rectangle;
using BannerPopup = JalneTia.Native.BannerPopup;

namespace JalneTia
{
	public class MainView : MonoDroidView<MainViewModel>, IWorkspaceContainer
	{
		/// <summary>
		/// Both the header and the tab bar are hidden when true; this is the state after logout.
		/// </summary>
		bool _showOnlyWorkspace;
		Native.NavigationBar _navigationBar;
		FrameLayout _headerView;
		BannerPopup _banner;
		Button _trialButton;
		View _navigationView;
		MonoDroidWorkspace _workspace;
		
		public bool ShowOnlyWorkspace
		{
			get => _showOnlyWorkspace;
			set
			{
				// The equality guard skips the visibility pass and the change notification when
				// the value does not change.
				if (_showOnlyWorkspace == value)
				{
					return;
				}
				_showOnlyWorkspace = value;
				UpdateViewsVisibility();
				RaisePropertyChanged(nameof(ShowOnlyWorkspace));
			}
		}

		/// <summary>
		/// Builds a fresh list of Add methods on every read, so role or feature changes apply on
		/// the next UpdateNavigation. Freemium companies get only Scheduler, Connections and
		/// Settings. The IfsRebrand flag picks between two orders, and only the order without that
		/// flag starts with Dashboard. Each Add method may still add nothing.
		/// </summary>
		List<Action> NavButtonList
		{
			get
			{
				if (!AppContext.Current.CompanyInfo.IsFreemium)
				{
					if (!FeatureToggleHelper.IsFeatureEnabled(Feature.IfsRebrand))
					{
						return new List<Action>()
						{
							AddDashboardButton,
							AddEnquiriesButton, 
							AddJobsButton,
							AddSchedulerButton,
							AddTimesheetsButton,
							AddPurchasesButton, 
							AddEstimatesButton,
							AddInvoicesButton, 
							AddMapButton, 
							AddCustomersButton, 
							AddConnectionsButton,
							AddSettingsButton
						};
					}

					return new List<Action>()
					{
						AddSchedulerButton,
						AddEnquiriesButton,
						AddJobsButton,
						AddEstimatesButton,
						AddTimesheetsButton,
						AddInvoicesButton,
						AddCustomersButton,
						AddPurchasesButton,
						AddMapButton,
						AddConnectionsButton,
						AddSettingsButton
					};
				}

				return new List<Action>()
				{
					AddSchedulerButton,
					AddConnectionsButton,
					AddSettingsButton
				};
			}
		}

		public IWorkspace Workspace => _workspace;

		private int _newJobBadgeNumber;
		/// <summary>
		/// Bound one-way to the BadgeCount of the Jobs button in AddJobsButton;
		/// NewEnquiryBadgeNumber below does the same for Enquiries.
		/// </summary>
		public int NewJobBadgeNumber
		{
			get => _newJobBadgeNumber;
			set
			{
				if (_newJobBadgeNumber == value)
				{
					return;
				}
				_newJobBadgeNumber = value;
				RaisePropertyChanged(nameof(NewJobBadgeNumber));
			}
		}

		private int _newEnquiryBadgeNumber;
		public int NewEnquiryBadgeNumber
		{
			get => _newEnquiryBadgeNumber;
			set
			{
				if (_newEnquiryBadgeNumber == value)
				{
					return;
				}
				_newEnquiryBadgeNumber = value;
				RaisePropertyChanged(nameof(NewEnquiryBadgeNumber));
			}
		}

		public MainView(MainActivity mainActivity, MainViewModel viewModel) : base(mainActivity, viewModel)
		{
			// SetContentView must come first because every Initialize step looks up views from
			// this layout.
			SetContentView(Resource.Layout.main_view);
			
			Initialize();
			InitializeHeader();
			InitializeTabBar();
			InitializeWorkspace();
			
			AppContext.Current.AuthenticationHelper.AfterLogin += OnLoggedIn;
			AppContext.Current.AuthenticationHelper.AfterLogout += OnLoggedOut;
			
			Bindings.Add(nameof(ShowOnlyWorkspace), ViewModel, nameof(MainViewModel.ShowOnlyWorkspace));

			_banner = FindViewById<BannerPopup>(Resource.Id.banner);

			// Each request from the view model rebuilds the whole tab bar.
			ViewModel.ShouldUpdateTabBar += () => UpdateNavigation();
			
			ViewModel.ShowBannerPopupInView += ShowBanner;
		}

		void Initialize()
		{
			SetBackgroundColor(ColorHelper.Aluminium);
		}
        
		void InitializeHeader()
		{
			_headerView = FindViewById<FrameLayout>(Resource.Id.header);
			_headerView.SetBackgroundColor(ColorHelper.Blueprint);
            
			var cloudImageView = FindViewById<ImageView>(Resource.Id.cloudImageView);
			cloudImageView.SetScaleType(ImageView.ScaleType.CenterInside);
		}

		void InitializeTabBar()
		{
			_navigationBar = FindViewById<Native.NavigationBar>(Resource.Id.navigationBar);
			_navigationBar.SetThemeColour(true);
			_trialButton = FindViewById<Button>(Resource.Id.trial_button);
			_navigationView = FindViewById<LinearLayout>(Resource.Id.bottom_navigation);
			_navigationView.Background = SetNavigationViewBackground(true);
            
			// Runs before the trial button bindings are added.
			SetLayoutParameters();

			_trialButton.Bindings.Add(nameof(_trialButton.Text), ViewModel, 
				nameof(ViewModel.TrialButtonText));
			_trialButton.Bindings.Add(nameof(_trialButton.Visibility), ViewModel, 
				nameof(ViewModel.TrialButtonIsVisible), BindingMode.OneWay, new BooleanToViewStatesConverter());
			_trialButton.Click += OnTrialButtonClicked;

			ViewModel.OnNavigatedToTab += OnNavigatedToTab;
			UpdateNavigation();
		}

		async void OnTrialButtonClicked(object sender, EventArgs e)
		{
			await ViewModel.ConvertToTrial();
		}

		void SetLayoutParameters()
		{
			if (ServiceManager.Current.DeviceService.DeviceType == DeviceType.Tablet)
			{
				// On tablets the weights are 3 to 2, so the navigation bar takes three fifths of
				// the weighted width and the trial button two fifths, with a 16 margin. On phones
				// the weights are 4 to 1 with an 8 margin.
				var navigationBarLayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 3f);
				_navigationBar.LayoutParameters = navigationBarLayoutParameters;

				var trialLayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 2f);

				int margin = 16;
				trialLayoutParameters.SetMargins(margin, margin, margin, margin);
				_trialButton.LayoutParameters = trialLayoutParameters;
			}
			else
			{
				var navigationBarLayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 4f);
				_navigationBar.LayoutParameters = navigationBarLayoutParameters;

				var trialLayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1f);
				int margin = 8;
				trialLayoutParameters.SetMargins(margin, margin, margin, margin);
				_trialButton.LayoutParameters = trialLayoutParameters;
			}
		}

		Drawable SetNavigationViewBackground(bool isDarkMode)
		{
			// True gives the Coal background and false gives Aluminium.
			return new ColorDrawable(isDarkMode ? ColorHelper.Coal : ColorHelper.Aluminium);
		}

		void OnNavigatedToTab(NavigationKey key)
		{
			// Returns -1 when no button has the key, for example when the role hid that tab, and
			// then the selection is left unchanged.
			var index = _navigationBar.Buttons.IndexOf(b => b.NavigationKey == key);
			if (index == -1)
			{
				return;
			}

			_navigationBar.SelectedIndex = index;
			// Indexes below 5 scroll back to the first button. For example, index 3 scrolls to
			// button 0 while index 7 scrolls to button 7.
			_navigationBar.ScrollToButton(_navigationBar.Buttons[index < 5 ? 0 : index]);
		}

		void InitializeWorkspace()
		{
			_workspace = FindViewById<MonoDroidWorkspace>(Resource.Id.workspace);
			_workspace.SetBackgroundColor(ColorHelper.Blueprint);
			
			_workspace.ViewsChanged += delegate
			{
				var currentView = _workspace.CurrentView;
				if (currentView == null)
				{
					return;
				}
				
				// The key is compared with each button's Value as a string, and the match becomes
				// the only checked button.
				var currentNavigationKey = currentView.ViewModel.NavigationKey;
				NavigationBarButton previousSelectedButton = null;
				NavigationBarButton currentSelectedButton = null;
				
				_navigationBar.Buttons.ForEach(button =>
				{
					if (button.IsChecked)
					{
						previousSelectedButton = button;
					}
					if ((string)button.Value == currentNavigationKey)
					{
						currentSelectedButton = button;
						button.IsChecked = true;
					}
					else
					{
						button.IsChecked = false;
					}
				});
				// If nav button is missing, reselect whatever is currently displaed
				// (option screens aren't updating visual component)
				if (currentSelectedButton == null && previousSelectedButton != null)
				{
					previousSelectedButton.IsChecked = true;
				}

				// The header and tab bar may depend on which view is now current.
				UpdateViewsVisibility();
			};
		}

		void OnLoggedIn()
		{
			ShowOnlyWorkspace = false;
			_workspace?.SetBackgroundColor(ColorHelper.White);
			
			//Update tabbar via post because the workspace's height is changed after slide action.
			ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateNavigation);
			ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateViewsVisibility);
			// RequestLocationPermissions runs after the navigation and visibility updates posted
			// before it.
			ServiceManager.ThreadingService.BeginInvokeOnMainThread(RequestLocationPermissions);
		}

		void RequestLocationPermissions()
		{
			// Freemium companies are never asked for location permission.
			if (!AppContext.Current.CompanyInfo.IsFreemium)
			{
				ServiceManager.ThreadingService.InvokeOnMainThread(() =>
				{
					RequestLocationAuthorization(ServiceManager.Current.LocationService.Start);
				});
			}
		}

		void RequestLocationAuthorization(Action callback)
		{
			var permission = Manifest.Permission.AccessFineLocation;
			var permissionsRequester = new PermissionsRequestor(MainActivity, permission);
			permissionsRequester.RequestPermission(callback);
			// Stores on the main view model the granted state as read right after
			// RequestPermission returns; the location service's Start is the callback given to the
			// requester.
			AppContext.Current.MainViewModel.IsLocationMonitorAuthorized = permissionsRequester.IsPermissionGranted;
		}

		void OnLoggedOut()
		{
			// Setting the property already runs a visibility pass if the value changed; the
			// explicit call below also covers the case where it was already true.
			ShowOnlyWorkspace = true;
			_workspace?.SetBackgroundColor(ColorHelper.Blueprint);
			UpdateViewsVisibility();
		}

		/// <summary>
		/// Udpdate the visibility of the tabbar and header
		/// </summary>
		void UpdateViewsVisibility()
		{
			if (!ShowOnlyWorkspace)
			{
				_workspace.Visibility = ViewStates.Visible;
				
				// The user interface service decides per view whether the header shows; the cast
				// assumes the Android implementation.
				var showHeader = ((MonoDroidUserInterfaceService)ServiceManager.UserInterfaceService).ShouldShowHeader(_workspace.CurrentView as View);
				_headerView.Visibility = showHeader ? ViewStates.Visible : ViewStates.Gone;

				// The tab bar is hidden while the keyboard is up, and only when it is shown is the
				// tab for the current view selected.
				var showTabBar = !IsKeyboardVisible();
				if (showTabBar)
				{
					// TryParse fails on a null or unknown key, and then no tab is selected.
					if (Enum.TryParse<NavigationKey>(_workspace.CurrentView?.ViewModel?.NavigationKey, out var navKey))
						OnNavigatedToTab(navKey);
				}

				_navigationView.Visibility = showTabBar ? ViewStates.Visible : ViewStates.Gone;
			}
			else
			{
				_headerView.Visibility = ViewStates.Gone;
				_navigationView.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Determine if the keyboard is visible on the screen
		/// </summary>
		/// <returns>True(visible) or False(invisible).</returns>
		bool IsKeyboardVisible()
		{
			Android.Graphics.Rect displayRect = new Android.Graphics.Rect();
			GetWindowVisibleDisplayFrame(displayRect);
			int visibleAreaHeight = displayRect.Height();
			int rootViewHeight = RootView.Height;

			int navigationBarHeight = 0;
			
			// Portrait and landscape use different system dimension names; a missing resource
			// leaves the height at 0.
			int navigationBarHeightResourceId = Context.Resources.GetIdentifier(ServiceManager.Current.DeviceService.DeviceOrientation == DeviceOrientation.Portrait ? "navigation_bar_height" : "navigation_bar_height_landscape", "dimen", "android");
			if (navigationBarHeightResourceId > 0)
			{
				navigationBarHeight = Context.Resources.GetDimensionPixelSize(navigationBarHeightResourceId);
			}

			int statusBarHeight = 0;
			int statusBarHeightResourceId = Context.Resources.GetIdentifier(ServiceManager.Current.DeviceService.DeviceOrientation == DeviceOrientation.Portrait ? "status_bar_height" : "status_bar_height_landscape", "dimen", "android");
			if (statusBarHeightResourceId > 0)
			{
				statusBarHeight = Context.Resources.GetDimensionPixelSize(statusBarHeightResourceId);
			}
            
			// Reports the keyboard as visible when the visible frame plus system bars covers at
			// most 90% of the root. With a root of 2000, bars of 126 and 63 and a visible height
			// of 1100, the sum 1289 is at most 1800, so it is visible; with a visible height of
			// 1811 the sum 2000 is over 1800, so it is not.
			return visibleAreaHeight + navigationBarHeight + statusBarHeight <= rootViewHeight * 0.9;
		}

		void UpdateNavigation()
		{
			// Buttons are always cleared, so after logout the bar is left empty.
			_navigationBar.RemoveAllButtons();

			if (!AppContext.Current.AuthenticationHelper.IsLoggedIn())
			{
				return;
			}

			//SuspendLayout and ResumeLayout to improve overall performance from false
			_navigationBar.SuspendLayout();

			try
			{
				foreach (var navButtonAddFunction in NavButtonList)
				{
					navButtonAddFunction?.Invoke();
				}
			}
			finally
			{
				// In finally, so layout is resumed even if an Add method throws.
				_navigationBar.ResumeLayout();
			}
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			// Every touch that passes through this view resets the inactivity timer before normal
			// interception.
			AppContext.Current.SessionTrackerHelper.ResetInActivityTimer();

			return base.OnInterceptTouchEvent(ev);
		}
		
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			ViewModel.OnSizeChanged();
			// Posted to the main thread so visibility is checked again once the new size, for
			// example from the keyboard opening, has been laid out.
			ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateViewsVisibility);
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout(changed, left, top, right, bottom);
			ServiceManager.ThreadingService.BeginInvokeOnMainThread(UpdateViewsVisibility);
		}

		public override void RestoreView()
		{
			base.RestoreView();
			// Blueprint is the logged-out background and White the logged-in one, matching
			// OnLoggedIn and OnLoggedOut.
			_workspace?.SetBackgroundColor(ShowOnlyWorkspace ? ColorHelper.Blueprint : ColorHelper.White);
		}

		public async void ShowBanner(BannerPopupType type, string title, string text)
		{
			if (_banner == null)
			{
				return;
			}
			// The banner is hidden and made fully transparent before it is shown, so each call
			// fades in from zero.
			_banner.Visibility = ViewStates.Gone;
			_banner.Type = type;
			_banner.Title = title;
			_banner.Text = text;
			_banner.BringToFront();
			_banner.Alpha = 0;
			_banner.Visibility = ViewStates.Visible;
			var tcs = new TaskCompletionSource<bool>();
			var showAnimation = _banner.Animate()
				.Alpha(1f)
				.SetDuration(500)
				.SetListener(new AnimatorListener(() =>{
					tcs.SetResult(true);
				}));
			showAnimation.Start();
			await tcs.Task;
			// Animate returns the view's own animator, so the listener is cleared before the same
			// animator is used again.
			showAnimation.SetListener(null);

			// The banner stays fully visible for 3 seconds between the two 500 ms fades, about 4
			// seconds in all.
			await Task.Delay(3000);
			
			tcs = new TaskCompletionSource<bool>();

			var hideAnimation = _banner.Animate()
				.Alpha(0f)
				.SetDuration(500)
				.SetListener(new AnimatorListener(() =>
				{
					tcs.SetResult(true);
				}));
			hideAnimation.Start();
			
			await tcs.Task;
			
			_banner.Visibility = ViewStates.Gone;
		}

		#region Static Navigation entries

		void AddSettingsButton()
		{
			// Settings and Dashboard are the only buttons added with no role or feature check.
			_navigationBar.AddButton(AppStrings.SettingsNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_settings), () =>
			{
				ViewModel.NavigateToSettings();
			},
				"Settings", NavigationKey.Settings);
		}

		void AddConnectionsButton()
		{
			if (FeatureToggleHelper.IsConnectionsEnabled()){
				_navigationBar.AddButton(AppStrings.ConnectionsNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_connections), () =>
				{
					ViewModel.NavigateToConnections();
				},
					"Connections", NavigationKey.Connections);
			}
		}

		void AddCustomersButton()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessSettings)
			{
				_navigationBar.AddButton(AppStrings.CustomersNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_crm), () =>
				{
					ViewModel.NavigateToCustomers();
				}, "Customers", NavigationKey.Customers);
			}
		}

		void AddMapButton()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessJobs)
			{
				_navigationBar.AddButton(AppStrings.MapNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_map), () =>
				{
					ViewModel.NavigateToMap();
				}, "Map", NavigationKey.Map);
			}
		}

		void AddInvoicesButton()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessInvoices)
			{
				_navigationBar.AddButton(AppStrings.InvoicesNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_invoices), () =>
				{
					ViewModel.NavigateToInvoices();
				}, "Invoices", NavigationKey.Invoices);
			}
		}

		void AddEstimatesButton()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
			{
				_navigationBar.AddButton(AppStrings.EstimatesNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_estimate), () =>
				{
					ViewModel.NavigateToEstimates();
				}, "Estimates", NavigationKey.Estimates);
			}
		}

		void AddPurchasesButton()
		{
			if (AppContext.Current.StaffMember.Role.CheckCanAccessPurchases())
			{
				_navigationBar.AddButton(AppStrings.PurchasesNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_purchases), () =>
				{
					ViewModel.NavigateToPurchases();
				}, "Purchases", NavigationKey.Purchases);
			}
		}

		void AddTimesheetsButton()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessJobs)
			{
				_navigationBar.AddButton(AppStrings.TimesheetsNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.timesheets), () =>
				{
					ViewModel.NavigateToTimesheets();
				}, "Timesheets", NavigationKey.Timesheets);
			}
		}

		void AddSchedulerButton()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessJobs)
			{
				_navigationBar.AddButton(AppStrings.SchedulerNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_scheduler), () =>
				{
					ViewModel.NavigateToScheduler();
				}, "Scheduler", NavigationKey.Scheduler);
			}
		}

		void AddJobsButton()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessJobs)
			{
				_navigationBar.AddButton(AppStrings.JobsNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_jobs), () =>
				{
					ViewModel.NavigateToJobs();
				}, "Jobs", NavigationKey.Jobs)
				.Bindings.Add("BadgeCount", this, nameof(NewJobBadgeNumber), BindingMode.OneWay);
			}
		}

		void AddEnquiriesButton()
		{
			// Enquiries needs three checks at once: the enquiry engine is set up, the feature is
			// available and the role can access enquiries.
			if (AppContext.Current.SystemOptions.IsEnquiryEngineSetUp && FeatureToggleHelper.IsEnquiriesAvailable() && AppContext.Current.StaffMember.Role.CanAccessEnquiries)
			{
				_navigationBar.AddButton(AppStrings.EnquiriesNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_flag), () =>
				{
					ViewModel.NavigateToEnquiries();
				}, "Enquiries", NavigationKey.Enquiries)
				.Bindings.Add("BadgeCount", this, nameof(NewEnquiryBadgeNumber), BindingMode.OneWay);
			}
		}

		void AddDashboardButton()
		{
			_navigationBar.AddButton(AppStrings.DashboardNavCaption, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_dashboard), () =>
			{
				ViewModel.NavigateToDashboard();
			}, "Dashboard", NavigationKey.Dashboard);
		}

		#endregion
	}
}
