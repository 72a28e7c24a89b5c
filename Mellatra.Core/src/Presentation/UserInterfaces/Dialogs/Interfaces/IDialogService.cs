/*
 * Async alerts and confirmations. Alerts take an optional button label and have tap-outside cancel
 * turned off unless the caller enables it.
 */
using System.Threading.Tasks;

using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Request;

namespace Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;

public interface IDialogService
{
    Task AlertAsync(string title, string message, string buttonLabel = null, bool enableTapOutsideToCancel = false);

    Task ConfirmAsync(ConfirmDialogRequest request);
}
