/*
 * Info element text plus its type, held both as an int and as the FormInfoType enum.
 */
namespace JalneTia.Models.Forms.Interface;

using Enumeration;

public interface IFormInfoElement
{
	string InfoText { get; set; }

	int FormInfoType { get; set; }

	FormInfoType FormInfoTypeEnum { get; set; }
}
