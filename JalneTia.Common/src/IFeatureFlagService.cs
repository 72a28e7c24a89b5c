/*
 * Nine boolean feature checks, one method each: quick note, two Zendesk checks, SMS add-on,
 * website, task list, rich text assistant, referral offers and mobile navigation.
 */
namespace JalneTia
{
	public interface IFeatureFlagService
	{
		bool IsMobileQuickNoteEnabled();
		bool IsZendeskEnabled();
		bool IsZendeskMessengerEnabled();
		bool IsSMSAddOnEnabled();
		bool IsWebsiteEnabled();
		bool IsTaskListEnabled();
		bool IsRichTextAssistantEnabled();
		bool IsReferralOffersEnabled();
		bool IsImprovedMobileNavigationEnabled();
	}
}
