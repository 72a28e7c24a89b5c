/*
 * Reads a file image's dimensions, and the nullable result allows for no size.
 */
using System.Drawing;
using SizeF = System.Drawing.SizeF;
using Microsoft.Maui.Controls;

namespace Mellatra.Core.Infrastructure.Images.Interfaces;

public interface IImageUtilityService
{
    SizeF? GetImageSize(FileImageSource source);
}
