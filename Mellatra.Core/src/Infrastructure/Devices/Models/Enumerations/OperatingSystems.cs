/*
 * Supported mobile platforms, with Unknown as the zero default.
 */
namespace Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

public enum OperatingSystems
{
    Unknown,
    iOS,
    Android
}
