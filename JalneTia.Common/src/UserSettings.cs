/*
 * Holds per-user app settings and saves each one as soon as it changes: most setters call
 * SetProperty and write through UserSettingsHelper only when the value actually differs, with the
 * login, session, pin and device id going to secure storage. Instances come only from Load, which
 * uses the private constructor and DoLoad to read stored values back, mostly through the same
 * setters. The device id is stored as a secure JSON dictionary keyed per login and is cached
 * together with the key it was read for, so changing LoginID forces a reload. Pin changes can also
 * reset or extend the current session through AppContext.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Mellatra.Core.Application.Authentication.Interfaces;
using JalneTia.Common.Application.Cookies.Interfaces;

namespace JalneTia
{
    public class UserSettings : ValidationObject , IMellatraDeviceIdProvider
    {
        private string _loginID;
        /// <summary>
        /// Defaults to true, and DoLoad replaces it only when a stored value exists.
        /// </summary>
        private bool _useReducedAccuracyLocationTracking = true;
        private bool _isCustomerMode;
        private string _sessionID;
        private bool _isPinEnabled;
        private bool _isAutoLoginSession;
        private string _sessionExpiresOn;
        private string _apiUrl;
        private int _settingVersion;
        private DateTime _dateUpdateNotificationLastSnoozed;
        private bool _shouldUpdateSettings;
        /// <summary>
        /// Cached device id for the login recorded in _currentDeviceIdKey; both are null when
        /// nobody is logged in.
        /// </summary>
        private string _deviceId;
        /// <summary>
        /// The per-login dictionary key that _deviceId was read or written for; a mismatch with
        /// GetDeviceIdKey marks the cache as stale.
        /// </summary>
        private string _currentDeviceIdKey;

        private bool _disablePromptForReview;
        private bool _shouldPromptForReview;
        private int _numberOfSessions;
        private bool _areCoachMarkStatusesProcessed;
        private UserCoachMarkSettings _coachMarkSettings;

        /// <summary>
        /// Changing LoginID changes GetDeviceIdKey, so the next read of DeviceId reloads from
        /// storage for the new login.
        /// </summary>
        public string LoginID
        {
            get
            {
                return _loginID;
            }
            set
            {
                if (SetProperty(ref _loginID, value))
                {
                    UserSettingsHelper.SetSecureValue("LoginID", LoginID);
                }
            }
        }

        public bool UseReducedAccuracyLocationTracking
        {
            get
            {
                return _useReducedAccuracyLocationTracking;
            }
            set
            {
                if (SetProperty(ref _useReducedAccuracyLocationTracking, value))
                {
                    UserSettingsHelper.SetValue("UseReducedAccuracyLocationTracking", UseReducedAccuracyLocationTracking);
                }
            }
        }

        public bool IsCustomerMode
        {
            get
            {
                return _isCustomerMode;
            }
            set
            {
                if (SetProperty(ref _isCustomerMode, value))
                {
                    UserSettingsHelper.SetValue("IsCustomerMode", IsCustomerMode);
                }
            }
        }

        public string SessionID
        {
            get
            {
                return _sessionID;
            }
            set
            {
                if (SetProperty(ref _sessionID, value))
                {
                    UserSettingsHelper.SetSecureValue("SessionID", SessionID);
                }
            }
        }

        /// <summary>
        /// The setter is private; callers go through SetPinEnabled, which can also apply session
        /// side effects.
        /// </summary>
        public bool IsPinEnabled
        {
            get
            {
                return _isPinEnabled;
            }
            private set
            {
                if (SetProperty(ref _isPinEnabled, value))
                {
                    UserSettingsHelper.SetSecureValue("IsPinEnabled", IsPinEnabled);
                }
            }
        }

        public bool IsAutoLoginSession
        {
            get
            {
                return _isAutoLoginSession;
            }
            set
            {
                if (SetProperty(ref _isAutoLoginSession, value))
                {
                    UserSettingsHelper.SetValue("IsAutoLoginSession", IsAutoLoginSession);
                }
            }
        }

        public string SessionExpiresOn
        {
            get
            {
                return _sessionExpiresOn;
            }
            set
            {
                if (SetProperty(ref _sessionExpiresOn, value))
                {
                    UserSettingsHelper.SetValue("SessionExpiresOn", SessionExpiresOn);
                }
            }
        }

        public string ApiUrl => _apiUrl;

        public int SettingVersion
        {
            get
            {
                return _settingVersion;
            }
            set
            {
                if (SetProperty(ref _settingVersion, value))
                {
                    UserSettingsHelper.SetValue("SettingVersion", SettingVersion);
                }
            }
        }

        public DateTime DateUpdateNotificationLastSnoozed
        {
            get
            {
                return _dateUpdateNotificationLastSnoozed;
            }
            set
            {
                if (SetProperty(ref _dateUpdateNotificationLastSnoozed, value))
                {
                    UserSettingsHelper.SetValue("DateUpdateNotificationLastSnoozed", DateUpdateNotificationLastSnoozed);
                }
            }
        }

        public bool ShouldUpdateSettings
        {
            get
            {
                return _shouldUpdateSettings;
            }
            set
            {
                if (SetProperty(ref _shouldUpdateSettings, value))
                {
                    UserSettingsHelper.SetValue("ShouldUpdateSettings", ShouldUpdateSettings);
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, DeviceId has no backing value of its own; both accessors go
        /// through the per-login secure dictionary.
        /// </summary>
        public string DeviceId
        {
            get
            {
                return GetCurrentDeviceId();
            }
            set
            {
                SetCurrentDeviceId(value);
            }
        }

        /// <summary>
        /// Returns null and clears the cache when nobody is logged in. Otherwise it rereads storage
        /// when the cache belongs to another key or is empty: switching LoginID from A to B makes
        /// "B.DeviceId" differ from the cached "A.DeviceId", so B's entry is loaded, or null if B
        /// has none. Because an empty cache always causes a read, a login with no stored id hits
        /// storage on every access.
        /// </summary>
        private string GetCurrentDeviceId()
        {
            // If the LoginID is null or empty, return null
            if (string.IsNullOrEmpty(LoginID))
            {
                _deviceId = null;
                _currentDeviceIdKey = null;
                return _deviceId;
            }

            // If the current Device Id key changed or the device id is null or empty then try load from memory or secure settings
            if (_currentDeviceIdKey != GetDeviceIdKey()
                || string.IsNullOrEmpty(_deviceId))
            {
                // Load the device ids
                var json = UserSettingsHelper.GetSecureValue<string>("DeviceId");

                if (!string.IsNullOrEmpty(json))
                {
                    // It was previously saved in the settings (i.e. this is loading settings on startup)
                    var values = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                    // TryGetValue sets _deviceId to null when this login has no entry in the
                    // dictionary.
                    values.TryGetValue(GetDeviceIdKey(), out _deviceId);
                }
                else
                {
                    // If the device ids have not been loaded already then it must have been cleared (i.e. login has failed)
                    // set the device id to null
                    _deviceId = null;
                }
            }

            // The key is recorded even when no id was found; the empty check above still forces a
            // fresh read next time.
            _currentDeviceIdKey = GetDeviceIdKey();

            return _deviceId;
        }

        /// <summary>
        /// With nobody logged in this only clears the cache, without touching storage or raising a
        /// notification. Otherwise it writes only when the id or the login key changed, using a
        /// read-modify-write of the whole dictionary so ids stored for other logins survive; a null
        /// id is saved as a null entry under this login's key.
        /// </summary>
        private void SetCurrentDeviceId(string id)
        {
            // If the LoginID is null or empty, return
            if (string.IsNullOrEmpty(LoginID))
            {
                _deviceId = null;
                _currentDeviceIdKey = null;
                return;
            }

            // Only update if the value has changed or the current device id key is different
            if (_deviceId != id
                || _currentDeviceIdKey != GetDeviceIdKey())
            {
                // Load the device ids
                var json = UserSettingsHelper.GetSecureValue<string>("DeviceId");

                Dictionary<string, string> values;

                // Load the dictionary from JSON (json could be null if the entry has not been created yet)
                if (!string.IsNullOrEmpty(json))
                {
                    values = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                }
                else
                {
                    values = new Dictionary<string, string>();
                }
                
                if (values.ContainsKey(GetDeviceIdKey()))
                {
                    values[GetDeviceIdKey()] = id;
                }
                else
                {
                    values.Add(GetDeviceIdKey(), id);
                }

                // Save back to json
                json = JsonConvert.SerializeObject(values);

                UserSettingsHelper.SetSecureValue<string>("DeviceId", json);
            }

            // Update local cache
            _deviceId = id;
            _currentDeviceIdKey = GetDeviceIdKey();

            // Raised after every logged-in assignment, even when the id was unchanged and nothing
            // was written.
            RaisePropertyChanged(nameof(DeviceId));
        }

        public bool DisablePromptForReview
        {
            get
            {
                return _disablePromptForReview;
            }
            set
            {
                if (SetProperty(ref _disablePromptForReview, value))
                {
                    UserSettingsHelper.SetValue("DisablePromptForReview", _disablePromptForReview);
                }
            }
        }

        public bool ShouldPromptForReview
        {
            get
            {
                return _shouldPromptForReview;
            }
            set
            {
                if (SetProperty(ref _shouldPromptForReview, value))
                {
                    UserSettingsHelper.SetValue("ShouldPromptForReview", _shouldPromptForReview);
                }
            }
        }

        public int NumberOfSessions
        {
            get
            {
                return _numberOfSessions;
            }
            set
            {
                if (SetProperty(ref _numberOfSessions, value))
                {
                    UserSettingsHelper.SetValue("NumberOfSessions", NumberOfSessions);
                }
            }
        }

        public bool AreCoachMarkStatusesProcessed
        {
            get
            {
                return _areCoachMarkStatusesProcessed;
            }
            set
            {
                if (SetProperty(ref _areCoachMarkStatusesProcessed, value))
                {
                    UserSettingsHelper.SetValue("AreCoachMarkStatusesProcessed", AreCoachMarkStatusesProcessed);
                }
            }
        }

        /// <summary>
        /// Kept as XML under the settings type's name; null clears what was stored.
        /// </summary>
        public UserCoachMarkSettings CoachMarkSettings
        {
            get
            {
                return _coachMarkSettings;
            }
            // Unlike the other setters, this writes on every assignment, even an unchanged one,
            // and raises no PropertyChanged.
            set
            {
                _coachMarkSettings = value;
                UserSettingsHelper.SetValue(typeof(UserCoachMarkSettings).FullName, value == null ? null : XmlSerializationHelper.XmlSerializeToString(value));
            }
        }

        /// <summary>
        /// E.g. LoginID "u1" gives "u1.DeviceId"; both device id paths check for an empty LoginID
        /// before using the key.
        /// </summary>
        private string GetDeviceIdKey()
        {
            return LoginID + ".DeviceId";
        }

        /// <summary>
        /// Private so that instances are created only through Load.
        /// </summary>
        private UserSettings()
        {

        }

        /// <summary>
        /// Each stored value is read only if present, so missing ones keep their field defaults;
        /// assigning through the setters writes a loaded value back to storage when it differs from
        /// the field's current value.
        /// </summary>
        private void DoLoad()
        {
            LoginID = UserSettingsHelper.GetSecureValue<string>("LoginID");

            SessionID = UserSettingsHelper.GetSecureValue<string>("SessionID");

            if(UserSettingsHelper.HasValue("UseReducedAccuracyLocationTracking"))
            {
                UseReducedAccuracyLocationTracking = UserSettingsHelper.GetValue<bool>("UseReducedAccuracyLocationTracking");
            }

            if (UserSettingsHelper.HasValue("IsCustomerMode"))
            {
                IsCustomerMode = UserSettingsHelper.GetValue<bool>("IsCustomerMode");
            }

            if (UserSettingsHelper.HasSecureValue("IsPinEnabled"))
            {
                // Assigned to the field directly, which skips the secure write-back and the
                // session side effects of SetPinEnabled.
                _isPinEnabled = UserSettingsHelper.GetSecureValue<bool>("IsPinEnabled");
            }

            if (UserSettingsHelper.HasValue("IsAutoLoginSession"))
            {
                IsAutoLoginSession = UserSettingsHelper.GetValue<bool>("IsAutoLoginSession");
            }

            if (UserSettingsHelper.HasValue("SessionExpiresOn"))
            {
                SessionExpiresOn = UserSettingsHelper.GetValue<string>("SessionExpiresOn");
            }

            if (UserSettingsHelper.HasValue("ShouldUpdateSettings"))
            {
                ShouldUpdateSettings = UserSettingsHelper.GetValue<bool>("ShouldUpdateSettings");
            }

            if (UserSettingsHelper.HasValue("SettingVersion"))
            {
                SettingVersion = UserSettingsHelper.GetValue<int>("SettingVersion");
            }

            if (UserSettingsHelper.HasValue("DateUpdateNotificationLastSnoozed"))
            {
                DateUpdateNotificationLastSnoozed = UserSettingsHelper.GetValue<DateTime>("DateUpdateNotificationLastSnoozed");
            }

            if (UserSettingsHelper.HasValue("NumberOfSessions"))
            {
                NumberOfSessions = UserSettingsHelper.GetValue<int>("NumberOfSessions");
            }

            if (UserSettingsHelper.HasValue("DisablePromptForReview"))
            {
                DisablePromptForReview = UserSettingsHelper.GetValue<bool>("DisablePromptForReview");
            }

            if (UserSettingsHelper.HasValue("ShouldPromptForReview"))
            {
                ShouldPromptForReview = UserSettingsHelper.GetValue<bool>("ShouldPromptForReview");
            }

            // Read without a HasValue check and assigned to the field, so no write-back happens.
            _areCoachMarkStatusesProcessed = UserSettingsHelper.GetValue<bool>("AreCoachMarkStatusesProcessed");

            // Presence is checked under the type's full name, the same key the CoachMarkSettings
            // setter writes to.
            if (UserSettingsHelper.HasValue(typeof(UserCoachMarkSettings).FullName))
            {
                _coachMarkSettings = UserSettingsHelper.LoadSettings<UserCoachMarkSettings>();
            }
        }

        public static UserSettings Load()
        {
            var settings = new UserSettings();

            settings.DoLoad();

            return settings;
        }

        /// <summary>
        /// Enabling the pin turns off auto-login on the current session and restarts the inactivity
        /// timer, and does nothing when there is no session. Disabling it asks the authentication
        /// helper, if one exists, to extend the session in the background.
        /// </summary>
        public void OnPinSettingChange(bool isPinEnabled)
        {
            if (isPinEnabled)
            {
                if (AppContext.Current.SessionInfo == null)
                {
                    return;
                }

                AppContext.Current.SessionInfo.IsAutoLoginSession = false;
                AppContext.Current.SessionTrackerHelper.ResetInActivityTimer();
            }
            else
            {
                AppContext.Current.AuthenticationHelper?.ExtendSessionInBackground();
            }
        }

        /// <summary>
        /// Passing shouldTriggerChange as false saves the flag without changing the session.
        /// </summary>
        public void SetPinEnabled(bool isPinEnabled, bool shouldTriggerChange = true)
        {
            IsPinEnabled = isPinEnabled;

            if (shouldTriggerChange)
            {
                OnPinSettingChange(isPinEnabled);
            }
        }

        /// <summary>
        /// With nobody logged in, this clears the device id cookie and replaces the whole stored
        /// dictionary with an empty one, removing the ids of every login. With a login, it stores
        /// null under that login's key only, through the DeviceId setter.
        /// </summary>
        public void ClearDeviceId()
        {
            // Not logged in (i.e. device Id will not be tied to a specific login id)
            if (string.IsNullOrEmpty(LoginID))
            {
                AppContext.GetService<ICookieService>().ClearDeviceIdCookie();
                UserSettingsHelper.SetSecureValue("DeviceId", 
                    JsonConvert.SerializeObject(new Dictionary<string, string>()));
                return;
            }
            
            // Logged in
            DeviceId = null;
        }
    }
}
