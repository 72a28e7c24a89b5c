/*
 * How a location was obtained: GPS, cell towers, or Unknown, which is the default value 0.
 */
namespace JalneTia
{
	public enum GeoLocationTrackingMethod
	{
		Unknown = 0,
		GPS = 1,
		CellTowers = 2,
	}
}
