/*
 * Presents a graphical action sheet from a request and returns nothing.
 */
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request;

namespace Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Interfaces;

public interface IGraphicalActionSheetService
{
    void PresentGraphicalActionSheet(GraphicalActionSheetRequest request);
}
