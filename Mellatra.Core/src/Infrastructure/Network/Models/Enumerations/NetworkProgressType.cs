/*
 * Direction of a tracked transfer, either upstream or downstream.
 */
namespace Mellatra.Core.Infrastructure.Network.Models.Enumerations;

public enum NetworkProgressType
{
    Upstream,
    Downstream
}
