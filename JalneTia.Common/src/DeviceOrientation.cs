/*
 * Device orientations: Portrait at zero and the default, Landscape at one.
 */
namespace JalneTia;

public enum DeviceOrientation
{
    Portrait = 0, 
    Landscape = 1
}
