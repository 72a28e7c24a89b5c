/*
 * Action button kinds, with None as zero and the default value.
 */
namespace JalneTia;

public enum ActionButtonType
{
    None = 0, 
    Call = 1,
    Navigate = 2,
    Email = 3,
}
