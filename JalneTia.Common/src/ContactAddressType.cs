/*
 * Contact address kinds, with Unknown as zero and the default.
 */
namespace JalneTia;

public enum ContactAddressType
{
    Unknown = 0,
    Home = 1,
    Work = 2,
}
