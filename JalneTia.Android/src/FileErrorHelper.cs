/*
 * Shows attachment error alerts on the main thread and reports unexpected exceptions in the
 * background.
 */
using Android;

namespace JalneTia;

public class FileErrorHelper
{
    public static void ShowInvalidFileSizeDialog(string fileName = null)
    {
        // Converts the byte limit to megabytes for the message: 10485760 becomes 10.
        var maximumToMb = AppSettings.MaximumAttachmentSize / 1024 / 1024; // Size in MB
        var message = string.Format(AppStrings.NoteAttachmentSizeError, maximumToMb);
        // The file name, possibly null, becomes the alert title.
        Alert(fileName, message);
    }

    public static void ShowFileIncorrectFormatDialog(string fileName = null)
    {
        var message = AppStrings.NoteAttachmentIncorrectFormatError;
        Alert(fileName, message);
    }

    public static void HandleknownException(Exception exception, string message)
    {
        ServiceManager.Current.ExceptionService.SendExceptionInBackground(exception);
        Alert(AppStrings.ErrorTitle, AppStrings.UnhandledExceptionMessage);
    }

    static void Alert(string title, string message)
    {
        // Marshals to the main thread, so callers on background work can alert.
        ServiceManager.Current.ThreadingService.InvokeOnMainThread(() =>
        {
            ServiceManager.UserInterfaceService.Alert(title, message);
        });
    }

}
