/*
 * Sorts the current screen into one of four size categories.
 */
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

namespace Mellatra.Core.Infrastructure.Devices.Interfaces;

public interface IScreenService
{
    ScreenSizeCategories GetScreenSizeCategory();
}
