namespace JalneTia.Common.Models;

/// <summary>
/// Restart is value 0, so it is the default repeat mode.
/// </summary>
public enum AnimationRepeatMode
{
	/// <summary>
	/// Animation restarts when it was done.
	/// </summary>
	Restart,

	/// <summary>
	/// Animation toggles between values.
	/// </summary>
	Reverse,

	/// <summary>
	/// Animation runs infinitely.
	/// </summary>
	Infinite
}
