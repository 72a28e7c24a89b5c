/*
 * Keeps the user's coach mark on/off flags in one shared instance and writes them back to the user
 * settings. Settings come from the user settings when they hold any items; otherwise defaults are
 * built with one entry per UserCoachmarkKeys value. ResetCoachMarks discards both copies so the
 * defaults are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasyCoachMark;
using Newtonsoft.Json;

namespace JalneTia
{
    public class UserCoachMarkManager
    {
        UserCoachMarkManager() { }

        static UserCoachMarkManager _instance;
        UserCoachMarkSettings _coachMarkSettings;
        public static UserCoachMarkManager Instance => _instance ?? CreateUserCoachMarkManager();

        /// <summary>
        /// Caches the first usable source: stored settings with at least one item, otherwise
        /// freshly built defaults; an empty stored list is replaced.
        /// </summary>
        UserCoachMarkSettings CoachMarkSettings => _coachMarkSettings ??
            (_coachMarkSettings = AppContext.Current.UserSettings.CoachMarkSettings != null && AppContext.Current.UserSettings.CoachMarkSettings.ConfigurationItems.Any()
            ? AppContext.Current.UserSettings.CoachMarkSettings : null) ?? SetupCoachMarksSuppressionsDictionary();

        static UserCoachMarkManager CreateUserCoachMarkManager()
        {
            _instance = new UserCoachMarkManager();
            return _instance;
        }

        public void ResetCoachMarks()
        {
            if (!AppSettings.IsFeatureEnabled(Feature.CoachMarks))
                return;

            _coachMarkSettings = null;

            AppContext.Current.UserSettings.CoachMarkSettings = null;

            // Replaces the shared instance with a fresh one; the getter on the next line still
            // runs on this instance and, with both copies cleared, builds defaults.
            CreateUserCoachMarkManager();

            AppContext.Current.UserSettings.CoachMarkSettings = CoachMarkSettings;
        }

        UserCoachMarkSettings SetupCoachMarksSuppressionsDictionary()
        {
            _coachMarkSettings = new UserCoachMarkSettings();
            _coachMarkSettings.ConfigurationItems = new List<UserCoachMarkConfigurationItem>();

            foreach (var item in Enum.GetValues(typeof(UserCoachmarkKeys)))
            {
                // Every key starts active only when the CoachMarks feature is on.
                var configurationItem = new UserCoachMarkConfigurationItem { SurpressionKey = item.ToString(), IsActive = AppSettings.IsFeatureEnabled(Feature.CoachMarks) };
                _coachMarkSettings.ConfigurationItems.Add(configurationItem);
            }

            return _coachMarkSettings;
        }

        public void UpdateCoachMarkStatus(UserCoachmarkKeys contextName, bool enable = false)
        {
            var configurationItem = CoachMarkSettings.ConfigurationItems.FirstOrDefault(item => string.Equals(item.SurpressionKey, contextName.ToString()));
            // Unknown keys are ignored; enable defaults to false, so a bare call hides that coach
            // mark.
            if (configurationItem == null)
                return;
            configurationItem.IsActive = enable;

            AppContext.Current.UserSettings.CoachMarkSettings = CoachMarkSettings;
        }
    }
}
