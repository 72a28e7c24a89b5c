/*
 * Location tracking: current GeoLocation, authorization state, a background battery option, start
 * and stop, an async update with a callback, and change events.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia
{
	public interface ILocationService
	{
		GeoLocation Location {get;}

		bool IsAuthorized { get; }

		bool ConserveBatteryPowerWhenInBackground { get; set; }
		
		void Start();
		
		void Stop();
		
		Task UpdateAsync( GeoLocation position, Action<GeoLocation> callback );
		
		event EventHandler LocationUpdated;
		event EventHandler AuthorizationChanged;
	}
}
