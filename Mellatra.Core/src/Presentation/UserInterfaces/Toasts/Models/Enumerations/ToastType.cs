/*
 * Lists the three kinds of toast notification.
 */
namespace Mellatra.Core.Presentation.UserInterfaces.Toasts.Models.Enumerations
{
    public enum ToastType
    {
        /// <summary>
        /// As the zero value, this is what an unset ToastType reads as.
        /// </summary>
        Default,
        Success,
        Fail
    }
}
