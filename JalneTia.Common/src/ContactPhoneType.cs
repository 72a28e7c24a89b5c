/*
 * Contact phone kinds, from Unknown at zero through Home at four.
 */
namespace JalneTia;

public enum ContactPhoneType
{
    Unknown = 0,
    Main = 1,
    Mobile = 2,
    Fax = 3,
    Home = 4
}
