/*
 * Company size modes, with Unknown as zero and the default value.
 */
namespace JalneTia;

public enum CompanySizeModeEnum
{
    Unknown = 0,
    Standard = 1,
    SoleTrader = 2,
}
