/*
 * Exposes individual feature checks through IFeatureFlagService by delegating to the static
 * FeatureToggleHelper, so each answer combines the local and API toggle dictionaries held there.
 * Each method maps to one Feature value, and the enum names differ from the method names in
 * places, such as IsZendeskEnabled checking ZendeskEnabledMobile.
 */
namespace JalneTia
{
    public class FeatureFlagService : IFeatureFlagService
    {
        public bool IsMobileQuickNoteEnabled()
        {
            // Unlike the others, this also reports false for a freemium company.
            return FeatureToggleHelper.IsMobileQuickNoteEnabled();
        }

        public bool IsZendeskEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.ZendeskEnabledMobile);
        }

        public bool IsZendeskMessengerEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.ZendeskMessagingMobile);
        }

        public bool IsSMSAddOnEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.SMSAddOn);
        }

        public bool IsTaskListEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.TaskList);
        }

        public bool IsWebsiteEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.Website);
        }

        public bool IsRichTextAssistantEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.RichTextAssistant);
        }

        public bool IsReferralOffersEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.ReferralOffersWeb);
        }

        public bool IsImprovedMobileNavigationEnabled()
        {
            return FeatureToggleHelper.IsFeatureEnabled(Feature.ImprovedMobileNavigation);
        }
    }
}
