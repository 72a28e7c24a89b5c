/*
 * Shows an action sheet built from a request object and completes asynchronously.
 */
using System.Threading.Tasks;

using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request;

namespace Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Interfaces;

public interface IActionSheetService
{
    Task ShowAsync(ShowActionSheetRequest request);
}
