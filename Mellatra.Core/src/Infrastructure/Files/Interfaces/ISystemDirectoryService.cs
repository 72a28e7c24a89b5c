/*
 * Gives the camera and file temporary folders and clears the temporary directories.
 */
namespace Mellatra.Core.Infrastructure.Files.Interfaces;

public interface ISystemDirectoryService
{
    string GetCameraPhotoTemporaryFolder();

    string GetFileTemporaryFolder();

    void ClearTemporaryDirectories();
}
