/*
 * Pairs a related action with the entity it applies to, held as an untyped object.
 */
namespace JalneTia
{
	public interface IActionable
	{
		EntityRelatedActions RelatedAction { get; set; }

		object Entity { get; set; }
	}
}
