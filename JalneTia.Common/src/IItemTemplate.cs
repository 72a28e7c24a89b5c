/*
 * Gives a template a name and a description, both settable.
 */
namespace JalneTia
{
    public interface IItemTemplate
    {
        string TemplateName { get; set; }
        string Description { get; set; }
    }
}
