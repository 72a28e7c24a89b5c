/*
 * Describes one coach mark and decides whether it should show: the CoachMarks feature must be on,
 * stored settings must have an active entry for its suppression key, and an optional handler can
 * veto it.
 */
using System;
using System.Linq;

namespace JalneTia
{
    public class UserCoachMark
    {
        public string ScreenName { get; set; }
        public UserCoachmarkKeys SurpressionKey { get; set; }
        public UserCoachMarkNames FieldName { get; set; }
        public EasyCoachMark.CoachMarkType CoachMarkType;
        public string Text { get; set; }
        public string Title { get; set; }
        public Func<UserCoachMark, bool> IsEligibleToShowHandler { private get; set; }
        public float DissapearAfter { get; set; }

        public virtual bool ShouldBeVisible()
        {
            if (!AppSettings.IsFeatureEnabled(Feature.CoachMarks))
                return false;

            var coachMarkSettings = AppContext.Current?.UserSettings?.CoachMarkSettings;

            if (coachMarkSettings == null)
                return false;
            // Entries are matched by the enum value's name; a key with no entry stays hidden.
            var dismiss = coachMarkSettings.ConfigurationItems.FirstOrDefault(item => string.Equals(item.SurpressionKey, SurpressionKey.ToString()));

            if (dismiss == null)
                return false;
            var active = dismiss.IsActive;
            // The handler is only consulted when the entry is active.
            return IsEligibleToShowHandler != null ? active && IsEligibleToShowHandler(this) : active;
        }
    }
}
