/*
 * Adds a field id, a label and a sort order to the bindable form element.
 */
namespace JalneTia.Models.Forms.Interface;

public interface IFormElement : IFormBindableElement
{
	string FieldId { get; set; }

	string Label { get; set; }

	int SortOrder { get; set; }
}
