namespace JalneTia;

/// <summary>
/// TwoWay is value 0, so it is the default of an unset field.
/// </summary>
public enum LegacyBindingMode
{
	TwoWay,
	OneWay,
	OneTime
}
