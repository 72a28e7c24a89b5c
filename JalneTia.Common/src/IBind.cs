/*
 * Lets an implementer bind itself to an item passed as an untyped object.
 */
namespace JalneTia
{
	public interface IBind
	{
		void Bind(object item);
	}
}
