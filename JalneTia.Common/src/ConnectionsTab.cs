/*
 * Connection list tabs numbered from zero, unlike ConnectionStatus, which starts at one.
 */
namespace JalneTia;

public enum ConnectionsTab
{
    Active = 0,
    Inactive = 1,
    Pending = 2,
}
