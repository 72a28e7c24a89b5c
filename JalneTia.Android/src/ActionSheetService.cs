/*
 * Turns an action sheet request into items and hands them to the app's user interface service to
 * present, then returns.
 */
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request;

namespace JalneTia
{
    /// <summary>
    /// Shows the request's options as an action sheet with the user interface service.
    /// </summary>
    public class ActionSheetService : IActionSheetService
    {
        public Task ShowAsync(ShowActionSheetRequest request)
        {
            // Null Options give an empty list instead of throwing; each option becomes an
            // Other-type item carrying its caption and action.
            var items = (request.Options ?? Enumerable.Empty<Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models.ActionSheetOption>())
                .Select(option => new ActionSheetItem(option.Caption, ActionSheetButtonType.Other, option.Action))
                .ToList();

            ServiceManager.Current.UserInterfaceService.PresentActionSheet(request.Title, items, false, true);
            // Completes once the sheet is presented, not when the user picks an option.
            return Task.CompletedTask;
        }
    }
}
