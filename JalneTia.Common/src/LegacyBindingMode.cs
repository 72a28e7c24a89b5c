namespace JalneTia;

/// <summary>
/// TwoWay is value 0, so it is the default of an unset field.
/// </summary>
public enum LegacyBindingMode
{
	TwoWay,
	OneWay,
	OneTime,

	/// <summary>
	/// The head's views use these three for values that flow from the source to the target, as
	/// OneWay does; AggressiveTargetToSource also writes target changes back, as TwoWay does.
	/// </summary>
	OneWayToSource,
	AggressiveTargetToSource,
	FromSource
}
