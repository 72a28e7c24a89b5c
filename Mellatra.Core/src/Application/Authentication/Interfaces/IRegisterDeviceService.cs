/*
 * Registers the device and returns a boolean; handleErrors defaults to true.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Application.Authentication.Interfaces;

public interface IRegisterDeviceService
{
    Task<bool> RegisterDevice(bool handleErrors = true);
}
