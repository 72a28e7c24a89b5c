/*
 * Answers navigation requests on Android by forwarding directions to a NavigationHelper built from
 * the given context. It offers a single Google Maps option and remembers a chosen default type in
 * a static field. The default is resolved by matching that type against the offered options.
 */
using Android.Content;
using JalneTia.Common;
using JalneTia.Common.Models;

namespace JalneTia
{
    public class MonoDroidNavigationService : INavigationService
    {
        private NavigationHelper _navigationHelper;
        /// <summary>
        /// Static, so the default is shared by all instances; null means none has been chosen.
        /// </summary>
        private static MapNavigationOptionTypes? _defaultNavigationOptionType;

        public MonoDroidNavigationService(Context context)
        {
            _navigationHelper = new NavigationHelper(context);
        }

        public void GetDirectionsToLocation(GeoLocation location, string title)
        {
            _navigationHelper.GetDirectionsToLocation(location, title);
        }

        /// <summary>
        /// Both methods forward to the navigation helper.
        /// </summary>
        public void GetDirectionsToLocation(string location)
        {
            _navigationHelper.GetDirectionsToLocation(location);
        }

        public void SetDefaultNavigationOption(MapNavigationOptionTypes? navigationOptionType)
        {
            _defaultNavigationOptionType = navigationOptionType;
        }

        /// <summary>
        /// Directions open in Google Maps (see NavigationHelper), the one map app offered here.
        /// </summary>
        public MapNavigationOption[] GetNavigationOptions()
        {
            return new[] { new MapNavigationOption { Type = MapNavigationOptionTypes.GoogleMap, Caption = "Google Maps" } };
        }

        public MapNavigationOption GetDefaultNavigationOption()
        {
            // Returns null when no default is set or when the stored type matches no offered
            // option.
            return GetNavigationOptions().FirstOrDefault(option => option.Type == _defaultNavigationOptionType);
        }
    }
}
