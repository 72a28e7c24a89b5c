/*
 * Email kinds: Generic at zero and the default, Payment at one.
 */
namespace JalneTia;

public enum EmailType
{
    Generic = 0,
    Payment = 1,
}
