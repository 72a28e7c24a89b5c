/*
 * Base interface for form parts that carry a settable BindingKey string.
 */
namespace JalneTia.Models.Forms.Interface;

public interface IFormBindableElement
{
	string BindingKey { get; set; }
}
