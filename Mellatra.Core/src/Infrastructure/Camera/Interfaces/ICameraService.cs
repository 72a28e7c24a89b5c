/*
 * Takes a photo and returns the result as a string.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.Camera.Interfaces;

public interface ICameraService
{
    Task<string> TakePhotoAsync();
}
