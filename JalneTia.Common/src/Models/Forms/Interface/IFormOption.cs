/*
 * Selectable form option with a display name, an untyped value and a sort order.
 */
namespace JalneTia.Models.Forms.Interface;

public interface IFormOption
{
	string DisplayName { get; set; }
	object Value { get; set; }
	int SortOrder { get; set; }
}
