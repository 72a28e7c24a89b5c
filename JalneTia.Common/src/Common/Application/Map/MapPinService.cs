/*
 * Produces PNG map-pin files in a "Map" folder under the cache directory, recolouring an embedded
 * grey pin when a colour is given. GetPinImagePath builds a file name from the pin type and an
 * optional colour hex. It draws and writes the pin only when that file is missing, so each type
 * and colour pair is rendered once and then reused. ClearMapPinImages deletes every file in that
 * folder, so pins are redrawn on their next request.
 */
using SkiaSharp;
using Mellatra.Core.Application.Map.Enumerations;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using JalneTia.Common.Application.Extensions;
using JalneTia.Common.Application.Map.Interfaces;
using Exception = System.Exception;

namespace JalneTia.Common.Application.Map;

public class MapPinService : IMapPinService
{
    private readonly IFileService _fileService;

    private const string _mapCacheDirectory = "Map";

    private const string _addressPinImage = "AddressMapPin";
    private const string _jobPinImage = "JobMapPin";
    private const string _staffMemberPinImage = "StaffMemberMapPin";

    public MapPinService(IFileService fileService)
    {
        _fileService = fileService;
    }

    public string GetPinImagePath(MapPinType pinType, int? color = null)
    {
        var mapCache = GetMapCachePath();
        // Enum name plus "MapPin.png", e.g. Job gives JobMapPin.png, which lines up with the
        // embedded image names below.
        var pinPath = Path.Combine(mapCache, $"{pinType.ToString()}MapPin.png");

        if (color.HasValue)
        {
            var skColor = StyleHelper.FromColorAsIntToSKColor(color);
            var hex = skColor.ToString().Replace("#", "").ToUpper();
            // A coloured pin gets the colour's hex as a suffix, e.g. JobMapPin_<HEX>.png, so each
            // colour is cached apart from the uncoloured pin.
            pinPath = pinPath.Replace(".png", $"_{hex}.png");
        }

        if (!File.Exists(pinPath))
        {
            // Any other pin type throws here, before a file is written.
            var imageName = pinType switch
            {
                MapPinType.Address => _addressPinImage,
                MapPinType.Job => _jobPinImage,
                MapPinType.StaffMember => _staffMemberPinImage,
                _ => throw new ArgumentOutOfRangeException(nameof(pinType), pinType, null)
            };

            var pinImage = DrawPin(imageName, color);

            File.WriteAllBytes(pinPath, pinImage);
        }

        return pinPath;
    }

    private string GetMapCachePath()
    {
        var mapPath = Path.Combine(_fileService.GetCacheDirectory(), _mapCacheDirectory);

        if (!Directory.Exists(mapPath))
        {
            Directory.CreateDirectory(mapPath);
        }

        return mapPath;
    }

    private byte[] DrawPin(string image, int? color)
    {
        // Pixels of this grey in the embedded image are the ones replaced by the requested colour.
        var originalColor = SKColor.Parse("#8E8E93");
        var replaceColor = StyleHelper.FromColorAsIntToSKColor(color);
        using var bitmap = LoadBitmap(image);
        // With no colour, the embedded image is re-encoded unchanged.
        if (!color.HasValue)
        {
            return bitmap.ToByteArray();
        }

        using var newBitmap = bitmap.ReplaceColor(originalColor, replaceColor);
        return newBitmap.ToByteArray();
    }

    private SKBitmap LoadBitmap(string image)
    {
        // The image name must match an embedded resource under Resources.Images.Map in this
        // assembly.
        var resource = $"JalneTia.Common.Resources.Images.Map.{image}.png";

        var assembly = GetType().Assembly;
        using var pinStream = assembly.GetManifestResourceStream(resource);

        return SKBitmap.Decode(pinStream);
    }

    public void ClearMapPinImages()
    {
        var mapPath = GetMapCachePath();
        // The directory is created first if needed, so an empty cache deletes nothing and doesn't
        // throw.
        var existingFiles = Directory.GetFiles(mapPath);
        foreach (var file in existingFiles)
        {
            File.Delete(file);
        }
    }
}
