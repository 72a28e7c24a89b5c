/*
 * Gives the width a navigation tab control should use for a page key. The widths live in a static
 * dictionary that GetNavigationControlWidth builds on its first call. Keys not in the dictionary
 * fall back to DefaultWidth. All state is static, so every caller shares one table.
 */
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

/// <summary>
/// Fixed tab widths per page; pages not listed use DefaultWidth of 70.
/// </summary>
public class NavigationBarControlDimensionHelper
{
    private static int DefaultWidth = 70;
    private static Dictionary<PageNavigationKey, int>? _navigationControlWidthDictionary;

    private static void InitialiseNavigationControlWidthDictionary()
    {
        // Each call replaces the field with a new dictionary holding the same entries, so running
        // it more than once only rebuilds identical contents.
        _navigationControlWidthDictionary = new Dictionary<PageNavigationKey, int>
        {
            { PageNavigationKey.Notifications, 71},
            { PageNavigationKey.Scheduler, 58},
            { PageNavigationKey.Enquiries, 62},
            { PageNavigationKey.Dashboard, 66},
            { PageNavigationKey.Timesheets, 75},
            { PageNavigationKey.Quotes, 58},
            { PageNavigationKey.Invoices, 58},
            { PageNavigationKey.Jobs, 58},
            { PageNavigationKey.Purchases, 69},
            { PageNavigationKey.Suppliers, 71},
            { PageNavigationKey.Connect, 78},
            { PageNavigationKey.Settings, 58},
            { PageNavigationKey.Help, 58}
        };
    }

    public static int GetNavigationControlWidth(PageNavigationKey navigationBarButtonType)
    {
        // Built lazily on first use; concurrent first calls may each build the dictionary, which
        // gives the same contents.
        if (_navigationControlWidthDictionary == null)
        {
            InitialiseNavigationControlWidthDictionary();
        }

        // For example, Connect returns 78 from the table, while a key with no entry, such as Map
        // or More, returns DefaultWidth.
        if (!_navigationControlWidthDictionary!.ContainsKey(navigationBarButtonType))
        {
            return DefaultWidth;
        }

        return _navigationControlWidthDictionary[navigationBarButtonType];
    }
}
