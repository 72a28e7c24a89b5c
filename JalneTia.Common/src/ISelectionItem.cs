/*
 * Gives a selectable item a nullable integer highlight colour.
 */
namespace JalneTia
{
	public interface ISelectionItem
	{      
		int? HighlightColour { get; }
	}
}
