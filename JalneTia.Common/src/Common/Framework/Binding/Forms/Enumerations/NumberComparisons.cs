namespace JalneTia.Common.Framework.Binding.Forms.Enumerations;

/// <summary>
/// Use to validate result between two numbers comparison
/// </summary>
public enum NumberComparisons
{
	/// <summary>
	/// GreaterThan is value 0, so it is the default of an unset comparison.
	/// </summary>
	GreaterThan,
	GreaterOrEqualThan,
	LessThan,
	LessOrEqualThan,
	EqualTo
}
