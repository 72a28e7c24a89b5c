/*
 * Four orientation rotations in quarter turns, starting from none.
 */
namespace Mellatra.Core.Application.Attachments.Images;

public enum ImageRotation
{
    OrientationRotate0,
    OrientationRotate90,
    OrientationRotate180,
    OrientationRotate270
}
