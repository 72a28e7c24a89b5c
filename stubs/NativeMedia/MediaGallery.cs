// Stand-in for NativeMedia's MediaGallery (the device camera and gallery), which is not served here.
// This machine has no camera: a capture answers as a device whose user took no photo (null).
namespace NativeMedia
{
    public interface IMediaFile : IDisposable
    {
        string NameWithoutExtension { get; }
        string Extension { get; }
        string ContentType { get; }
        Task<Stream> OpenReadAsync();
    }

    public static class MediaGallery
    {
        public static bool CheckCapturePhotoSupport() => false;

        public static Task<IMediaFile> CapturePhotoAsync(CancellationToken token = default) => Task.FromResult<IMediaFile>(null);
    }
}
