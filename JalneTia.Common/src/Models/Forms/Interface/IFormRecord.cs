/*
 * Bindable form record that holds a field id, a sort order and a list of sections.
 */
namespace JalneTia.Models.Forms.Interface;

using Forms;

public interface IFormRecord : IFormBindableElement
{
	string FieldId { get; set; }
	int SortOrder { get; set; }
	List<FormSectionElement> Sections { get; set; }
}
