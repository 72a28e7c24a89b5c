namespace JalneTia;

/// <summary>
/// Source of where the job was created from.
/// This indicates where the job was created from
/// </summary>
public enum SourceTypeId
{
	/// <summary>
	/// The job was created by using the online web form
	/// </summary>
	WebForm = 1,

	/// <summary>
	/// The job was created by email
	/// </summary>
	Email = 2,

	/// <summary>
	/// The job was created by a staff member in the mobile application
	/// </summary>
	StaffMember = 3,

	/// <summary>
	/// The job was created as a test job with the initial demo enquiry
	/// </summary>
	InitialDemoEnquiry = 4,

	/// <summary>
	/// This was created by a person referred by the customers website
	/// </summary>
	Website = 5,
}
