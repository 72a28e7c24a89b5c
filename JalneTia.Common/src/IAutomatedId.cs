/*
 * Gives an implementer a settable AutomatedId string.
 */
namespace JalneTia
{
    public interface IAutomatedId
    {
        string AutomatedId { get; set; }    
    }
}
