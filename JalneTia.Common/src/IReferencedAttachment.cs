/*
 * Read-only flag saying whether an attachment is a referenced one.
 */
namespace JalneTia
{
	public interface IReferencedAttachment
	{
		bool IsReferencedAttachment { get; }
	}
}
