using System;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Models.Enumerations;

namespace JalneTia
{
    /// <summary>
    /// Shows toasts on the activity in front; a titled toast shows its title above its message.
    /// </summary>
    public class ToastService : IToastService
    {
        public void Show(string text, int duration = 2)
        {
            new ToastHelper(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity).Show(text, TimeSpan.FromSeconds(duration));
        }

        public void Show(ToastType toastType, string title = null, string message = null, int duration = 2)
        {
            var text = string.IsNullOrEmpty(title) ? message : string.IsNullOrEmpty(message) ? title : title + "\n" + message;
            Show(text ?? string.Empty, duration);
        }
    }
}
