/*
 * Lets the user pick one photo or several photos, with an optional picker title.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.FilePickers.Interfaces;

public interface IImagePickerService
{
    Task<string> PickPhotoAsync(string pickerTitle = "");

    Task<string[]> PickPhotosAsync(string pickerTitle = "");
}
