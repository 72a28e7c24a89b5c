/*
 * Edits the stored device id used for two-factor sign-in. Save and ClearDeviceId both update the
 * cookie and the user settings together, then close the view.
 */
using JalneTia.Common.Application.Cookies.Interfaces;

namespace JalneTia;

public class TwoFADebugSettingsViewModel : ViewModel
{
    private readonly ICookieService _cookieService;
    /// <summary>
    /// Read once at construction; later changes to the setting do not show here.
    /// </summary>
    private string _deviceId = AppContext.Current.UserSettings.DeviceId;

    public string DeviceId
    {
        get => _deviceId;
        set
        {
            if (_deviceId == value) return;
            SetProperty(ref _deviceId, value);
        }
    }

    public TwoFADebugSettingsViewModel(IWorkspace workspace) : base(workspace)
    {
        _cookieService = AppContext.GetService<ICookieService>();
    }

    public void ClearDeviceId()
    {
        _cookieService.ClearDeviceIdCookie();
        AppContext.Current.UserSettings.ClearDeviceId();
        PopViewFromWorkspace();
    }

    public void Save()
    {
        // The cookie and the setting both get the edited value before the view closes.
        _cookieService.SetDeviceIdCookie(_deviceId);
        AppContext.Current.UserSettings.DeviceId = _deviceId;
        PopViewFromWorkspace();
    }
}
