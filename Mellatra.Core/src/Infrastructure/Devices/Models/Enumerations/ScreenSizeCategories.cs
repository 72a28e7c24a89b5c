/*
 * Screen size categories ordered from smallest to largest, with Small as the default.
 */
namespace Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

public enum ScreenSizeCategories
{
    Small,
    Normal,
    Large,
    ExtraLarge
}
