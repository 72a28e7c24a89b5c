/*
 * Connection states numbered from one, so zero matches no named state.
 */
namespace JalneTia;

public enum ConnectionStatus
{
    Active = 1,
    Inactive = 2,
    Pending = 3,
}
