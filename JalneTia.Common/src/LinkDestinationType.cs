/*
 * Four link destination kinds, numbered 0 to 3 in declaration order.
 */
namespace JalneTia;

public enum LinkDestinationType
{
	ExternalSetting,
	WebsitePreview,
	WebsiteCustomise,
	ExternalLink
}
