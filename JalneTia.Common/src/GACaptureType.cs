/*
 * Kinds of load-time capture passed to IGoogleAnalyticsService.StartLoadTime and StopLoadTime,
 * numbered 0 to 2.
 */
namespace JalneTia
{
	public enum GACaptureType
	{
		ScreenLoadTime=0,
		DataLoadTime=1,
		ViewLoadTimer=2
	}
}
