/*
 * Moves an item from one index to another within a list.
 */
namespace JalneTia
{
	public interface IOrderableList
	{
		void Move( int oldIndex, int newIndex );
	}
}
