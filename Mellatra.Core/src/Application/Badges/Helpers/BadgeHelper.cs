/*
 * Formats a badge count for display: values above 99 show "99+", values below 1 show an empty
 * string, and anything else shows the number.
 */
namespace Mellatra.Core.Application.Badges.Helpers;

public class BadgeHelper
{
    public static string GetBadgeString(int badgeCount)
    {
        if(badgeCount > 99)
        {
            return "99+";    
        }
        
        return badgeCount < 1 ? string.Empty : badgeCount.ToString();
    }
}
