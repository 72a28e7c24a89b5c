
namespace JalneTia;

/// <summary>
/// Default is value 0, so an unset value resolves to it. The layouts using directive serves the
/// cref references.
/// </summary>
public enum StatusBarType
{
	/// <summary>
	/// Normal status bar, visible when <see cref="DashboardView"/>, <see cref="AppAccessLayout"/>, <see cref="SettingLayout"/> clicked
	/// </summary>
	Default,

	/// <summary>
	/// Blue status bar, visible when <see cref="PinAccessLayout"/> is activated
	/// </summary>
	Light,

	/// <summary>
	/// White status bar, visible when <see cref="AppPinLayout"/> is activated
	/// </summary>
	Dark
}
