/*
 * Subcontractor address kinds: Email is 1 and PhoneNumber is 2, so 0 is unnamed.
 */
namespace JalneTia;

public enum SubcontractorAddressType
{
	Email = 1,
	PhoneNumber = 2
}
