/*
 * Form section element that holds its list of FormGroupElement groups.
 */
namespace JalneTia.Models.Forms.Interface;

using Forms;

public interface IFormSectionElement : IFormElement
{
	List<FormGroupElement> Groups { get; set; }
}
