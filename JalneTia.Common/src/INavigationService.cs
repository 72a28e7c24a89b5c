/*
 * Map directions to a GeoLocation with a title, or to a location string. It also lists navigation
 * options and sets or reads the default, which may be null.
 */
using JalneTia.Common.Models;

#nullable enable

namespace JalneTia
{
	public interface INavigationService
	{
		void GetDirectionsToLocation(GeoLocation location, string title);
		void GetDirectionsToLocation(string location);
		void SetDefaultNavigationOption( MapNavigationOptionTypes? navigationOptionType );
		MapNavigationOption[] GetNavigationOptions();
		MapNavigationOption? GetDefaultNavigationOption();
	}
}
