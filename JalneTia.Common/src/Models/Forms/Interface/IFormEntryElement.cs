/*
 * Form entry contract that holds the entry type both as an int and as the FormEntryType enum.
 */
namespace JalneTia.Models.Forms.Interface;

using Forms;
using Enumeration;

public interface IFormEntryElement : IFormElement
{
	int FormEntryType { get; set; }

	bool Mandatory { get; set; }

	bool CanUpdate { get; set; }

	object Value { get; set; }

	FormEntryType FormEntryTypeEnum { get; set; }
}
