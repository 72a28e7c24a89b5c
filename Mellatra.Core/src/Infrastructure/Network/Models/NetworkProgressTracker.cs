/*
 * One progress report: direction, upstream or downstream, and a percentage from 0 to 100.
 */
using Mellatra.Core.Infrastructure.Network.Models.Enumerations;

namespace Mellatra.Core.Infrastructure.Network.Models;

public class NetworkProgressTracker
{
    public NetworkProgressType ProgressType { get; set; }
    public double Progress { get; set; }
}
