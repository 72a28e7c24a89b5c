namespace JalneTia.Common.Application.Cookies.Interfaces;

/// <summary>
/// Session id and device id cookies each have their own get, set and clear method. Resetting both
/// cookies takes both clear calls.
/// </summary>
public interface ICookieService
{
	/// <summary>
	/// Gets the session id cookie.
	/// </summary>
	/// <returns>The session id cookie value.</returns>
	string GetSessionIdCookie();

	/// <summary>
	/// Sets a session id cookie to the cookie container.
	/// </summary>
	/// <param name="sessionId">A session id for creating a cookie.</param>
	void SetSessionIdCookie(string sessionId);

	/// <summary>
	/// Clears the value of a session id cookie.
	/// </summary>
	void ClearSessionIdCookie();

	/// <summary>
	/// Gets the device id cookie.
	/// </summary>
	/// <returns>The device id cookie value.</returns>
	string GetDeviceIdCookie();

	/// <summary>
	/// Sets a device id cookie to the cookie container.
	/// </summary>
	/// <param name="deviceId">A device id for creating a cookie.</param>
	void SetDeviceIdCookie(string deviceId);

	/// <summary>
	/// Clears the value of a device id cookie.
	/// </summary>
	void ClearDeviceIdCookie();
}
