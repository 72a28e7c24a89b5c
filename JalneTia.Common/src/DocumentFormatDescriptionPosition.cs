/*
 * Description positions: Hidden at zero and the default, then Top and Bottom.
 */
namespace JalneTia;

public enum DocumentFormatDescriptionPosition
{
    Hidden = 0, 
    Top = 1, 
    Bottom = 2,
}
