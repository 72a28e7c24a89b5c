/*
 * Two map display modes: Road is 0 and Aerial is 1.
 */
namespace JalneTia;

public enum MapMode
{
	Road,
	Aerial
}
