using Android.Content;
using JalneTia.Common;

namespace JalneTia
{
    public class MonoDroidNavigationService : INavigationService
    {
        private NavigationHelper _navigationHelper;

        public MonoDroidNavigationService(Context context)
        {
            _navigationHelper = new NavigationHelper(context);
        }

        public void GetDirectonsToLocation(GeoLocation location, string title)
        {
            _navigationHelper.GetDirectonsToLocation(location, title);
        }

        /// <summary>
        /// Both methods forward to the navigation helper; the misspelled overload keeps the
        /// interface member name.
        /// </summary>
        public void GetDirectionsToLocation(string location)
        {
            _navigationHelper.GetDirectionsToLocation(location);
        }
    }
}
