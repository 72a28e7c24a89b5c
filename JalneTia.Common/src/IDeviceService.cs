/*
 * Device facade: read-only client type, device type, info, model, OS version, orientation, time
 * zone, language and email client, plus actions to vibrate, lock or unlock orientation and open
 * native settings.
 */
namespace JalneTia
{
	public interface IDeviceService
	{
		ClientType ClientType { get; }
		DeviceType DeviceType { get; }
		DeviceInfo DeviceInfo { get; }
		DeviceOrientation DeviceOrientation { get; }
		IDeviceEmailClient DeviceEmailClient { get; }
		string DeviceModel { get; }
		string OSVersion { get; }

		string DeviceTimeZoneName { get; }
		string CurrentDeviceLanguage { get; }

		void Vibrate();
		void LockOrientation(DeviceOrientation orientation);
		void UnlockOrientation();
		void GoToNativeSetting();
	}
}
