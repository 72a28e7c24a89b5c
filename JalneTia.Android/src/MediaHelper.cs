/*
 * Starts camera and gallery activities from the main activity and returns each captured or chosen
 * file to the caller's callback as a name and a byte array. For photos and videos it first creates
 * a file from FileHelper and hands its URI to the camera; after a successful result the file is
 * read or compressed, passed on, then deleted. Picked videos go through VideoCompressionService,
 * and other picked files through FileHelper.ProcessFileAsync. If no app can handle the intent, or
 * any other exception occurs while starting the activity, FileErrorHelper gets a message matched
 * to the action.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using Java.IO;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using AppStrings = Mellatra.Core.Data.Resources.AppStrings;


namespace JalneTia;

public class MediaHelper
{
    /// <summary>
    /// Used to start activities for results and to reach the content resolver.
    /// </summary>
    readonly MainActivity _mainActivity;
        
    public MediaHelper(MainActivity mainActivity)
    {
        _mainActivity = mainActivity;
    }


    public void TakePhoto(Action<string, byte[]> callback)
    {
        global::Android.Net.Uri photoUri;

        File photoFile;

        try
        {
            // The camera writes into this file, whose URI from GetUriFromFile goes into
            // ExtraOutput.
            photoFile = new File(FileHelper.GetFileDirectory(MediaType.Image), FileHelper.GenerateFileName(MediaType.Image));
                
            photoUri = FileHelper.GetUriFromFile(photoFile, _mainActivity);

            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, photoUri);

            // The grant flags let the camera app read and write the file behind photoUri.
            intent.SetFlags(ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission | ActivityFlags.ClearTop);

            try
            {
                _mainActivity.StartActivityForResult(intent, 0, async (resultCode, data) =>
                {
                    // A cancelled or failed capture ends here with no callback.
                    if (resultCode != Android.App.Result.Ok) return;
                        
                    var result = await FileHelper.ProcessFileAsync(photoUri, _mainActivity.ContentResolver, AppStrings.ErrorPickingPhoto);
                        
                    if (result != null)
                    {
                        callback?.Invoke(result.Name, result.Data);
                    }

                    // The file is removed once its bytes have been read, whether or not the read
                    // produced a result.
                    DeleteFile(photoFile);
                });
            }
            catch (ActivityNotFoundException ex)
            {
                // No app can handle the capture intent, so the camera-specific message is shown
                // instead of the general one below.
                FileErrorHelper.HandleknownException(ex, AppStrings.CameraNotFound);
            }
        }
        catch (Exception ex)
        {
            FileErrorHelper.HandleknownException(ex, AppStrings.ErrorTakingPhoto);
        }
    }

    public void TakeVideo(Action<string, byte[]> callback)
    {
        File videoFile;

        global::Android.Net.Uri videoUri;

        try
        {
            videoFile = new File(FileHelper.GetFileDirectory(MediaType.Video), FileHelper.GenerateFileName(MediaType.Video));

            videoUri = FileHelper.GetUriFromFile(videoFile, _mainActivity);
                
            var intent = new Intent(MediaStore.ActionVideoCapture);
            intent.PutExtra(MediaStore.ExtraOutput, videoUri);
            // ExtraDurationLimit is in seconds, so recordings stop at one minute.
            intent.PutExtra(MediaStore.ExtraDurationLimit, 60);
            intent.SetFlags(ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission | ActivityFlags.ClearTop);

            try
            {
                // The returned data is ignored; the video is located through videoFile and
                // videoUri, set when the intent was built.
                _mainActivity.StartActivityForResult(intent, 0, async (resultCode, _) =>
                {
                    if (resultCode != Android.App.Result.Ok) return;

                    // Name and size come from the local file the camera wrote, not from the
                    // content resolver.
                    var fileDetails = new FileDetails
                    {
                        Name = videoFile.Name,
                        Size = videoFile.Length()
                    };
    
                    var service = new VideoCompressionService(ServiceManager.UserInterfaceService);
                        
                    // The compression service receives the content URI and the file details and
                    // returns a name and bytes, which are checked for null below.
                    var (videoName, videoBytes) = await service.DoVideoCompression(new VideoCompressionParamsDroid
                    {
                        FileUri = videoUri,
                        FileDetails = fileDetails,
                    });

                    // The callback runs only when compression returned both a name and bytes.
                    if (videoName != null && videoBytes != null)
                    {
                        callback?.Invoke(videoName, videoBytes);
                    }

                    DeleteFile(videoFile);
                });
            }
            catch (ActivityNotFoundException ex)
            {
                FileErrorHelper.HandleknownException(ex, AppStrings.VideoCameraNotFound);
            }
        }
        catch (Exception ex)
        {
            FileErrorHelper.HandleknownException(ex, AppStrings.ErrorTakingVideo);
        }
    }
        
    /// <summary>
    /// Delete failures are swallowed so that cleanup cannot disturb the result already delivered.
    /// </summary>
    private void DeleteFile(File file)
    {
        try
        {
            file.Delete();
        }
        catch (Exception)
        {
            //ignore
        }
    }

    public void PickPhotoFromLibrary(Action<string, byte[]> callback)
    {
        // Images, videos and PDFs are allowed through both the combined type string and the
        // ExtraMimeTypes list, and several items may be selected at once.
        var intent = new Intent(Intent.ActionGetContent, Android.Net.Uri.Parse(MediaStore.Images.Media.ExternalContentUri.ToString()));
        intent.SetType("image/* video/* application/pdf");
        // ExtraVideoQuality 0 asks for low quality.
        intent.PutExtra(MediaStore.ExtraVideoQuality, 0);
        intent.SetFlags(ActivityFlags.ClearTop);
        intent.PutExtra(Intent.ExtraAllowMultiple, true);

        var mimetypes = new[] { "image/*", "video/*", "application/pdf" };

        intent.PutExtra(Intent.ExtraMimeTypes, mimetypes);

        PickFileFromLibrary(intent, callback);
    }


    public void PickLogoFromLibrary(Action<string, byte[]> callback)
    {
        // Unlike PickPhotoFromLibrary, this uses ActionPick, accepts images only and allows a
        // single selection.
        var intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
        intent.SetType("image/*");
        intent.SetFlags(ActivityFlags.ClearTop);
        intent.PutExtra(Intent.ExtraAllowMultiple, false);

        var mimetypes = new[] { "image/*" };
        intent.PutExtra(Intent.ExtraMimeTypes, mimetypes);

        PickFileFromLibrary(intent, callback);
    }

    /// <summary>
    /// Shows a chooser around the given intent and, after a successful result, delivers each
    /// selected file through the callback, one call per file.
    /// </summary>
    public void PickFileFromLibrary(Intent intent, Action<string, byte[]> callback)
    {
        try
        {
            var pickIntent = Intent.CreateChooser(intent, AppStrings.PickPhotoFromLibrary);

            try
            {
                _mainActivity.StartActivityForResult(pickIntent, 0, async (resultCode, data) =>
                {
                    // Returns when the result is not OK or there is no data.
                    if (resultCode != Android.App.Result.Ok || data == null) return;

                    var fileIndex = 1;

                    // Note: Sometimes we can have more than 1 file selected so we check it by using ClipData in case of Multiple Selection in Gallery
                    var dataClip = data.ClipData;

                    // With no ClipData, a single file came back in data.Data.
                    if (dataClip == null)
                    {
                        if (data == null) return;

                        var fileDetails = FileHelper.GetFileDetails(data.Data, _mainActivity.ContentResolver);

                        // Whether the file is a video is decided from its name alone.
                        if (Mellatra.Core.Application.Files.FileHelper.IsVideoFile(fileDetails.Name))
                        {
                            var service = new VideoCompressionService(ServiceManager.UserInterfaceService);
                            
                            var (videoName, videoBytes) = await service.DoVideoCompression(new VideoCompressionParamsDroid
                            {
                                FileUri = data.Data,
                                FileDetails = fileDetails,
                            });

                            if (videoName != null && videoBytes != null)
                            {
                                callback?.Invoke(videoName, videoBytes);
                            }
                        }
                        else
                        {
                            // The busy indicator wraps only the non-video read.
                            ServiceManager.UserInterfaceService.ShowBusyIndicator();
                                
                            var result = await FileHelper.ProcessFileAsync(data.Data, _mainActivity.ContentResolver, AppStrings.ErrorPickingPhoto);
                        
                            if (result != null)
                            {
                                callback?.Invoke(result.Name, result.Data);
                            }

                            ServiceManager.UserInterfaceService.HideBusyIndicator();
                        }
                    }
                    else
                    {
                        // Several items were selected: a progress indicator starts at 0, and the
                        // files are processed in turn, each awaited before the next.
                        ServiceManager.UserInterfaceService.ShowProgressIndicator(AppStrings.AttachingFiles, 0);
                        
                        for (var i = 0; i < dataClip.ItemCount; i++)
                        {
                            var uri = dataClip.GetItemAt(i)?.Uri;
                            // Each item's URI comes from ClipData, and its details are read
                            // through the content resolver before choosing how to process it.
                            var fileDetails = FileHelper.GetFileDetails(uri, _mainActivity.ContentResolver);

                            if (Mellatra.Core.Application.Files.FileHelper.IsVideoFile(fileDetails.Name))
                            {
                                var service = new VideoCompressionService(ServiceManager.UserInterfaceService);
                            
                                var (videoName, videoBytes) = await service.DoVideoCompression(new VideoCompressionParamsDroid
                                {
                                    FileUri = uri,
                                    FileDetails = fileDetails,
                                });

                                if (videoName != null && videoBytes != null)
                                {
                                    callback?.Invoke(videoName, videoBytes);
                                }
                            }
                            else
                            {
                                var result = await FileHelper.ProcessFileAsync(uri, _mainActivity.ContentResolver, AppStrings.ErrorPickingPhoto);

                                // Only non-video items advance the counter. With three images,
                                // progress goes 1/3, 2/3, then 1.0; a video among them leaves the
                                // count where it was.
                                var progress = fileIndex++ / (float)dataClip.ItemCount;

                                ServiceManager.UserInterfaceService.ShowProgressIndicator(AppStrings.AttachingFiles, progress);

                                if (result != null)
                                {
                                    callback?.Invoke(result.Name, result.Data);
                                }
                            }
                        }
                        
                        // Once every item is done, HideBusyIndicator closes the progress
                        // indicator.
                        ServiceManager.UserInterfaceService.HideBusyIndicator();
                    }
                });
            }
            catch (ActivityNotFoundException ex)
            {
                FileErrorHelper.HandleknownException(ex, AppStrings.FilePickerNotFound);
            }
        }
        catch (Exception ex)
        {
            // Any other failure while building or starting the chooser is reported with the
            // general photo-taking message.
            FileErrorHelper.HandleknownException(ex, AppStrings.ErrorTakingPhoto);
        }
    }
}
