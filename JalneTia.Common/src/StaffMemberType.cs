namespace JalneTia;

/// <summary>
/// Values are explicit. StaffMember is 0, so it is the default type.
/// </summary>
public enum StaffMemberType
{
	/// <summary>
	/// Staff member
	/// </summary>
	StaffMember = 0,

	/// <summary>
	/// Connection request pending
	/// </summary>
	PendingConnection = 1,

	/// <summary>
	/// Connection established
	/// </summary>
	Connection = 2
}
