/*
 * Gets a pin image path by pin type and optional color, and clears pin images.
 */
namespace JalneTia.Common.Application.Map.Interfaces;

using Mellatra.Core.Application.Map.Enumerations;

public interface IMapPinService
{
	string GetPinImagePath(MapPinType pinType, int? color = null);

	void ClearMapPinImages();
}
