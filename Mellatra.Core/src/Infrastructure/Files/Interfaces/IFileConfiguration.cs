/*
 * Read-only file settings that give the temporary folder paths and the blacklisted file
 * extensions.
 */
namespace Mellatra.Core.Infrastructure.Files.Interfaces;

public interface IFileConfiguration
{
    string TempFolderPath { get; }

    string CameraPhotoTemporaryFolderPath { get; }

    string FileTemporaryFolderPath { get; }

    string[] BlacklistedFileExtensions { get; }
}
