/*
 * Gets photos, videos and picked files from other apps and hands each to a callback as a name and
 * its bytes. The camera methods create a target file, give the camera app a URI with read and
 * write grants, and wait for the result through MainActivity's StartActivityForResult callback.
 * They then read the bytes and delete the file. The picker methods build an intent and pass it to
 * PickFileFromLibrary. PickFileFromLibrary shows a chooser, then handles either one returned URI
 * or a ClipData list. Errors are passed to FileErrorHelper with a message that depends on the step
 * that failed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Android.Widget;
using Java.IO;
using Java.Util.Concurrent;
using JalneTia;
using File = Java.IO.File;

namespace JalneTia {
    public class MediaHelper {
        readonly MainActivity _mainActivity;

        public MediaHelper(MainActivity mainActivity) {
            _mainActivity = mainActivity;
        }

        public static bool IsHeicPhoto(string fileName) {
            // The check is case-insensitive and matches ".heic" anywhere in the name, so both
            // "IMG.HEIC" and "a.heic.jpg" count.
            return fileName.ToLower().Contains(".heic");
        }

        public void TakePhoto(Action<string, byte[]> callback) {
            try {
                var file = new File(FileHelper.GetFileDirectory(MediaType.Image),
                    FileHelper.GenerateFileName(MediaType.Image));
                var uri = FileHelper.GetUriFromFile(file, _mainActivity);
                var intent = new Intent(MediaStore.ActionImageCapture);
                intent.PutExtra(MediaStore.ExtraOutput, uri);
                // The write grant lets the camera app save into the file behind the URI.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);

                try {
                    _mainActivity.StartActivityForResult(intent, 0, async (resultCode, data) => {
		                if (resultCode != Result.Ok)
			                return;
                        // The file is read on a worker thread so the UI thread stays free. A null
                        // result means ProcessFile could not read it, and then the callback is
                        // skipped.
                        var fileData = await Task.Run(() => FileHelper.ProcessFile(uri, _mainActivity.ContentResolver, AppStrings.ErrorPickingPhoto));
                        if (fileData != null)
                            callback?.Invoke(fileData.Name, fileData.Data);
		                // The temporary file is deleted whether or not the callback ran.
		                DeleteFile(file);
                    });
                } catch (ActivityNotFoundException ex) {
                    FileErrorHelper.HandleknownException(ex, AppStrings.CameraNotFound);
                }
            } catch (System.Exception ex) {
                FileErrorHelper.HandleknownException(ex, AppStrings.ErrorTakingPhoto);
            }
        }

        public void TakeVideo(Action<string, byte[]> callback) {
            try {
                var file = new File(FileHelper.GetFileDirectory(MediaType.Video),
                    FileHelper.GenerateFileName(MediaType.Video));
                var uri = FileHelper.GetUriFromFile(file, _mainActivity);
                var intent = new Intent(MediaStore.ActionVideoCapture);
                intent.PutExtra(MediaStore.ExtraOutput, uri);
                // Limits the recording to 60 seconds and to the app's maximum attachment size;
                // quality 0 asks for the low-quality setting.
                intent.PutExtra(MediaStore.ExtraDurationLimit, 60);
                intent.PutExtra(MediaStore.ExtraSizeLimit, AppSettings.MaximumAttachmentSize);
                intent.PutExtra(MediaStore.ExtraVideoQuality, 0);
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);

                try {
                    _mainActivity.StartActivityForResult(intent, 0, (resultCode, data) => {
						if (resultCode != Result.Ok)
							return;
						try {
							// Unlike the photo path, the bytes are read in the result callback
							// itself, not on a worker thread.
							byte[] videoBytes = System.IO.File.ReadAllBytes(file.Path);
							if (videoBytes == null) {
								throw new NullReferenceException(nameof(videoBytes));
							}
							
							callback(file.Name, videoBytes);

							DeleteFile(file);
						} catch (System.Exception ex) {
							FileErrorHelper.HandleknownException(ex, AppStrings.ErrorTakingVideo);
						}
					});
                } catch (ActivityNotFoundException ex) {
                    FileErrorHelper.HandleknownException(ex, AppStrings.VideoCameraNotFound);
                }
            } catch (System.Exception ex) {
                FileErrorHelper.HandleknownException(ex, AppStrings.ErrorTakingVideo);
            }
        }

	    /// <summary>
	    /// Deletion is best effort; any failure is ignored so it can't stop the capture flow.
	    /// </summary>
	    void DeleteFile(Java.IO.File file) {
			try {
				file.Delete();
			} catch (System.Exception) {
				// do nothing
			}
	    }

	    /// <summary>
	    /// Asks for several images, videos or PDFs at once; the ExtraMimeTypes list narrows what
	    /// the picker offers.
	    /// </summary>
	    public void PickPhotoFromLibrary(Action<string, byte[]> callback) {
            var intent = new Intent(Intent.ActionGetContent, MediaStore.Images.Media.ExternalContentUri);
            intent.SetType("image/* video/* application/pdf");
            intent.PutExtra(MediaStore.ExtraVideoQuality, 0);
            intent.SetFlags(ActivityFlags.ClearTop);
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            string[] mimetypes = {"image/*", "video/*", "application/pdf"};
            intent.PutExtra(Intent.ExtraMimeTypes, mimetypes);
            PickFileFromLibrary(intent, callback);
        }

        public void PickLogoFromLibrary(Action<string, byte[]> callback) {
            // Uses ActionPick and turns off multi-select, so only a single image comes back.
            var intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            intent.SetType("image/*");
            intent.SetFlags(ActivityFlags.ClearTop);
            intent.PutExtra(Intent.ExtraAllowMultiple, false);

            string[] mimetypes = { "image/*" };
            intent.PutExtra(Intent.ExtraMimeTypes, mimetypes);
            PickFileFromLibrary(intent, callback);
        }

        public void PickFileFromLibrary(Intent intent, Action<string, byte[]> callback) {
            try
            {
	            // Wrapping the intent in a chooser lets the user pick which app to use.
	            var chooserIntent = Intent.CreateChooser(intent, AppStrings.PickPhotoFromLibrary);
				
                try {
                    _mainActivity.StartActivityForResult(chooserIntent, 0, async (resultCode, data) => {
						// Returns when the result is not OK or there is no data.
						if (resultCode != Result.Ok || data == null) {
							return;
						}
						
						// Counting starts at 1, so after the first of 4 files the progress is
						// 0.25, and after the last it is 1.0.
						int fileIndex = 1;

						ClipData dataClip = data.ClipData;
						
						// A null ClipData means a single selection; its URI is then in data.Data.
						if (dataClip == null) {
							if (data == null)
								return;

							//No multiselect
							ServiceManager.UserInterfaceService.ShowBusyIndicator();
							var fileData = await Task.Run(() => FileHelper.ProcessFile(data.Data, _mainActivity.ContentResolver, AppStrings.ErrorPickingPhoto));
							if (fileData != null)
								callback?.Invoke(fileData.Name, fileData.Data);
							
							ServiceManager.UserInterfaceService.HideBusyIndicator();
							return;
						}

						ServiceManager.UserInterfaceService.ShowProgressIndicator(AppStrings.AttachingFiles, 0);
						for (int i = 0; i < dataClip.ItemCount; i++) {
							Android.Net.Uri fileUri = dataClip.GetItemAt(i).Uri;

							// Files are processed one at a time in the order they were selected. A
							// file that fails still moves the progress on but gets no callback.
							var fileData = await Task.Run(() => FileHelper.ProcessFile(fileUri, _mainActivity.ContentResolver, AppStrings.ErrorPickingPhoto));
							
							float progress = ((float)fileIndex) / ((float)dataClip.ItemCount);
							fileIndex++;
							ServiceManager.UserInterfaceService.ShowProgressIndicator(AppStrings.AttachingFiles, progress);

							if (fileData != null)
								callback?.Invoke(fileData.Name, fileData.Data);
						}
						ServiceManager.UserInterfaceService.HideBusyIndicator();
					});
                } catch (ActivityNotFoundException ex) {
                    FileErrorHelper.HandleknownException(ex, AppStrings.FilePickerNotFound);
                }
            } catch (Exception ex) {
                // This catches failures while building or starting the chooser, not errors raised
                // later in the result callback.
                FileErrorHelper.HandleknownException(ex, AppStrings.ErrorTakingPhoto);
            }
        }
    }
}
