namespace Mellatra.Core.Application.Map.Models;

/// <summary>
/// Marks the item shown at a map pin: a job, a staff member or an address.
/// </summary>
public interface IMapData;
