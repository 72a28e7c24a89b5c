/*
 * Shows alerts and confirmations through AlertDialogHelper. A confirmation's result type is mapped
 * back to one of the request's buttons, whose command runs once the awaited dialog has returned.
 */
using System.Threading.Tasks;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Models;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Request;

namespace JalneTia
{
    /// <summary>
    /// Alerts and confirmations as Android alert dialogs; the chosen button's command runs after
    /// the dialog closes.
    /// </summary>
    public class DialogService : IDialogService
    {
        public async Task AlertAsync(string title, string message, string buttonLabel = null, bool enableTapOutsideToCancel = false)
        {
            await new AlertDialogHelper().AlertAsync(title, message, enableTapOutsideToCancel);
        }

        public async Task ConfirmAsync(ConfirmDialogRequest request)
        {
            // A missing button leaves its option text null, because of the null-conditional
            // captions.
            var result = await new AlertDialogHelper().Confirm(new ConfirmDialogData
            {
                Title = request.Title,
                Message = request.Message,
                PositiveOptionText = request.PositiveButton?.Caption,
                NegativeOptionText = request.NegativeButton?.Caption,
                NeutralOptionText = request.NeutralButton?.Caption,
            });

            // Any result other than Positive or Neutral falls to the negative button, which may
            // itself be null.
            var button = result switch
            {
                AlertDialogOptionResultType.Positive => request.PositiveButton,
                AlertDialogOptionResultType.Neutral => request.NeutralButton,
                _ => request.NegativeButton,
            };

            // Runs only when a button was chosen, it has a command, and CanExecute(null) is true;
            // otherwise nothing happens.
            if (button?.Command?.CanExecute(null) == true)
                button.Command.Execute(null);
        }
    }
}
