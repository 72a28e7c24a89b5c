/*
 * Reports device facts to shared code on Android and carries out a few device actions. Form
 * factor, orientation, model, OS text, time zone and language are read from the display, resources
 * and Build. Vibration, orientation locking and opening the app's settings page are the actions.
 * Display, resource, vibration and email calls go through the activity given to the constructor,
 * while orientation and settings calls use the static MainActivity.Instance, so both need to be
 * set for those members to work.
 */
using System;
using Android.Content;
using Android.OS;
using ME.Leolin.Shortcutbadger;
using JalneTia.Common;
using JalneTia.Implementations;

namespace JalneTia
{
    public class MonoDroidDeviceService : IDeviceService
    {
        /// <summary>
        /// Set once by the constructor; DeviceType, DeviceOrientation, DeviceEmailClient and
        /// Vibrate dereference it without a null check, while CurrentDeviceLanguage tolerates null.
        /// </summary>
        private MainActivity _mainActivity;
        public ClientType ClientType => ClientType.Android;

        public DeviceType DeviceType
        {
            get
            {
                // The shorter screen side in pixels decides tablet or phone, so the result does
                // not change on rotation.
                var size = Math.Min(_mainActivity.WindowManager.DefaultDisplay.Width, _mainActivity.WindowManager.DefaultDisplay.Height);
                // The threshold resource is converted to pixels so it compares in the same unit as
                // the display size; for example, with a threshold of 1200 px a 1080x2340 display
                // gives 1080, which is below it, so Phone.
                var minSizeForTablet = _mainActivity.Resources.GetDimensionPixelSize(Resource.Dimension.minsize_for_tablet);
                var isTablet = size >= minSizeForTablet;
                return isTablet ? DeviceType.Tablet : DeviceType.Phone;
            }
        }

        public IDeviceEmailClient DeviceEmailClient
        {
            get
            {
                // Each read creates a new client bound to the activity.
                return new Implementations.DeviceEmailClient(_mainActivity);
            }
        }

        public string DeviceModel => Build.Model;

        /// <summary>
        /// A new DeviceInfo is built on every read; the SdkInt enum is cast to int to store the
        /// numeric API level.
        /// </summary>
        public DeviceInfo DeviceInfo => new DeviceInfo { ClientType = ClientType, OSVersion = OSVersion, ClientVersion = ServiceManager.ApplicationInfoService.AppVersion, AppLevel = AppSettings.AppLevel, SDKVersion = (int)Build.VERSION.SdkInt };

        public DeviceOrientation DeviceOrientation
        {
            get
            {
                // Strictly greater, so a square display reports Portrait.
                if (_mainActivity.WindowManager.DefaultDisplay.Width > _mainActivity.WindowManager.DefaultDisplay.Height)
                {
                    return DeviceOrientation.Landscape;
                }

                return DeviceOrientation.Portrait;
            }
        }

        /// <summary>
        /// The description is cut to at most 50 characters.
        /// </summary>
        public string OSVersion => StringHelper.CopyToLength($"{Build.Manufacturer} {Build.Model} {Build.VERSION.Release}", 50);

        public string DeviceTimeZoneName => Java.Util.TimeZone.Default.ID;

        /// <summary>
        /// Returns null when there is no activity or configuration.
        /// </summary>
        public string CurrentDeviceLanguage => AndroidX.Core.OS.ConfigurationCompat.GetLocales(_mainActivity?.Resources?.Configuration)?.Get(0).Language;

        public MonoDroidDeviceService(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
        }

        public void ShowNetworkActivityIndicator()
        {
        }

        public void HideNetworkActivityIndicator()
        {
        }

        public void StartCelularRadio(System.Uri uri)
        {
        }

        public void Vibrate()
        {
            // GetSystemService returns a general object, which is cast to Vibrator.
            var v = (Vibrator)_mainActivity.GetSystemService(Context.VibratorService);
            // Vibrates for 500 milliseconds.
            v.Vibrate(500);
        }

        public void LockOrientation(DeviceOrientation orientation)
        {
            // With no activity the request is dropped without any error.
            if (MainActivity.Instance == null)
            {
                return;
            }

            // Any value other than Portrait or Landscape leaves the requested orientation as it
            // was.
            switch (orientation)
            {
                case DeviceOrientation.Portrait:
                    // Portrait is fixed, but landscape follows the sensor between the two
                    // landscape sides.
                    MainActivity.Instance.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                    break;
                case DeviceOrientation.Landscape:
                    MainActivity.Instance.RequestedOrientation = Android.Content.PM.ScreenOrientation.UserLandscape;
                    break;
            }
        }

        public void UnlockOrientation()
        {
            if (MainActivity.Instance == null)
            {
                return;
            }

            // Unspecified lets the system choose orientation again.
            MainActivity.Instance.RequestedOrientation = Android.Content.PM.ScreenOrientation.Unspecified;
        }

        public void GoToNativeSetting()
        {
            // Opens the system page for this app by building a package URI from the application
            // context's package name; it needs MainActivity.Instance to be set.
            MainActivity.Instance.StartActivity(new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings, Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName)));
        }
    }
}
