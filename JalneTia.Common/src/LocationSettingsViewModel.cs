/*
 * Backs the location settings page: it shows whether the location monitor is authorized, lets the
 * user switch reduced-accuracy tracking, and picks the default map navigation option from those
 * the navigation service reports. The constructor runs Initialize, which loads stored values
 * through the same setters the UI uses, so their side effects (persisting and analytics) also run
 * at start-up. The page subscribes to the main view model's OnAppActivated to re-read
 * authorization, and unsubscribes in OnDispose.
 */
using Mellatra.Core.Application.Navigation.Enumerations;
using System;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;
using JalneTia.Common.Services;
using JalneTia.Common.Models;
using JalneTia.Common.ResourcesExtension;

namespace JalneTia
{
    public class LocationSettingsViewModel : ViewModel
    {
        private readonly INavigationService _navigationService;

        private readonly FastObservableCollection<MapNavigationOption> _mapNavigationOptions =
            new FastObservableCollection<MapNavigationOption>();


        public bool _isLocationTrackingEnabled;
        private bool _useReducedAccuracyLocationTracking;
        private bool _canChooseDefaultMapNavigation;
        private MapNavigationOption _defaultMapNavigationOption;

        public LocationSettingsViewModel(
            INavigationService navigationService
        )
        {
            _navigationService = navigationService;
            Initialize();
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.NativeNavigationPanel;

        public FastObservableCollection<MapNavigationOption> MapNavigationOptions => _mapNavigationOptions;

        public bool IsLocationTrackingEnabled
        {
            // Each read re-queries the main view model's authorization and overwrites the backing
            // field, so the value shown follows the current authorization, not the last value set.
            get => _isLocationTrackingEnabled = AppContext.Current.MainViewModel.IsLocationMonitorAuthorized;
            set => SetProperty(ref _isLocationTrackingEnabled, value);
        }

        public bool UseReducedAccuracyLocationTracking
        {
            get => _useReducedAccuracyLocationTracking;
            // Writes go through UpdateAccuracyTrackingOption, which can ignore them; the backing
            // field is never set directly here.
            set => UpdateAccuracyTrackingOption(value);
        }

        public bool CanChooseDefaultMapNavigation
        {
            get => _canChooseDefaultMapNavigation;
            set => SetProperty(ref _canChooseDefaultMapNavigation, value);
        }

        public MapNavigationOption DefaultMapNavigationOption
        {
            get => _defaultMapNavigationOption;

            set
            {
                if (SetProperty(ref _defaultMapNavigationOption, value))
                {
                    OnDefaultMapNavigationType();
                }
            }
        }

        private void Initialize()
        {
            // This goes through the guarded setter: if tracking isn't authorized, the stored value
            // is ignored and the field stays false. If tracking is authorized and the stored value
            // is true, the setting is written back and an analytics event is sent.
            UseReducedAccuracyLocationTracking = AppContext.Current.UserSettings.UseReducedAccuracyLocationTracking;
            var mainViewModel = AppContext.Current.MainViewModel;
            if (mainViewModel != null)
            {
                mainViewModel.OnAppActivated += RefreshPermission;
            }
            // Assigning a non-null saved default also calls SetDefaultNavigationOption with its
            // type, because SetProperty reports a change from the initial null.
            DefaultMapNavigationOption = _navigationService.GetDefaultNavigationOption();
            var navigationOptions = _navigationService.GetNavigationOptions();

            // With no saved default and exactly one option, that option becomes the default and is
            // persisted through the setter. With zero or several options, the default stays null.
            if (DefaultMapNavigationOption is null && navigationOptions.Length == 1)
            {
                DefaultMapNavigationOption = navigationOptions.FirstOrDefault();
            }

            // The picker is offered only for two or more options: 1 option gives false, 3 give
            // true.
            CanChooseDefaultMapNavigation = navigationOptions.Length > 1;
            MapNavigationOptions.Fill(navigationOptions);
        }

        private void RefreshPermission(object sender, EventArgs e)
        {
            IsLocationTrackingEnabled = AppContext.Current.MainViewModel.IsLocationMonitorAuthorized;
        }

        protected override void OnDispose()
        {
            var mainViewModel = AppContext.Current.MainViewModel;
            if (mainViewModel != null)
            {
                // Removing the handler stops the main view model from holding on to this disposed
                // page and calling into it.
                mainViewModel.OnAppActivated -= RefreshPermission;
            }
            base.OnDispose();
        }

        /// <summary>
        /// Changes are dropped while tracking isn't authorized or when the value matches the
        /// current one, so by the SetProperty call the value always differs. Example: tracking
        /// authorized, current value true, set to false. The field and user setting become false,
        /// the DisableUseReducedAccuracyLocationTrackingMessage alert is shown, and the analytics
        /// Action is "false".
        /// </summary>
        private void UpdateAccuracyTrackingOption(bool isReducedAccuracy)
        {
            if (!IsLocationTrackingEnabled)
            {
                return;
            }

            if (isReducedAccuracy == _useReducedAccuracyLocationTracking)
            {
                return;
            }

            if (SetProperty(ref _useReducedAccuracyLocationTracking, isReducedAccuracy))
            {
                AppContext.Current.UserSettings.UseReducedAccuracyLocationTracking = isReducedAccuracy;

                if (!isReducedAccuracy)
                {
                    Alert(AppStrings.DisableUseReducedAccuracyLocationTrackingMessage);
                }

            }

            SendAnalyticsEvent(new AnalyticsEvent
            {
                Action = isReducedAccuracy.ToString().ToLower(),
                Category = "UserSettings_SetReducedTrackingAccuracy",
                Label = "Use_Tracking_Accuracy_change_to"
            });
        }

        private void OnDefaultMapNavigationType()
        {
            RaisePropertyChanged(nameof(MapNavigationOption));
            // A null option passes null as the type.
            _navigationService.SetDefaultNavigationOption(DefaultMapNavigationOption?.Type);
        }
    }
}
