/*
 * Options for a list row's accessory: two hiding modes, an arrow, or a tick.
 */
namespace JalneTia
{
    public enum ListItemAccessoryType
    {
        Gone,
        Invisible,
        Arrow,
        Tick
    }
}
