/*
 * Contact email kinds, with Unknown as zero and the default.
 */
namespace JalneTia;

public enum ContactEmailType
{
    Unknown = 0,
    Personal = 1,
    Work = 2,
}
