namespace JalneTia;

/// <summary>
/// Indicates what kind of transition animation should be used when setting detail view.
/// </summary>
public enum TransitionAnimation
{
	/// <summary>
	/// No transition animation should be used.
	/// </summary>
	None,

	/// <summary>
	/// The detail view should slide from right to left.
	/// </summary>
	Slide,

	/// <summary>
	/// The detail view should flip like card.
	/// </summary>
	Flip
}
