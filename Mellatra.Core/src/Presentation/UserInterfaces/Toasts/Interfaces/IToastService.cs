/*
 * Shows a toast either as plain text or as a typed title and message, with the duration defaulting
 * to 2.
 */
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Models.Enumerations;

namespace Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;

public interface IToastService
{
    void Show(string text, int duration = 2);

    void Show(ToastType toastType, string title = null, string message = null, int duration = 2);
}
