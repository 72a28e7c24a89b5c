/*
 * Shows a graphical action sheet as a modal. It validates the request, copies its buttons and
 * cancel command onto a view model taken from the app context, and passes that view model to the
 * page navigation service with no transition animation.
 */
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request;

namespace JalneTia.Common.Presentation.UserInterfaces;

public class GraphicalActionSheetService : IGraphicalActionSheetService
{
    private readonly IPageNavigationService _pageNavigationService;

    public GraphicalActionSheetService(IPageNavigationService pageNavigationService)
    {
        _pageNavigationService = pageNavigationService ?? throw new ArgumentNullException(nameof(pageNavigationService));
    }

    public void PresentGraphicalActionSheet(GraphicalActionSheetRequest request)
    {
        if (request == null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        // An empty button list is rejected just like a null one, so the sheet never opens with
        // nothing to choose.
        if (request.Buttons == null || !request.Buttons.Any())
        {
            throw new ArgumentException(nameof(request));
        }

        var  viewModel = AppContext.GetViewModel<GraphicalActionSheetViewModel>();
        viewModel.Buttons = request.Buttons;
        viewModel.ClientCancelCommand = request.CancelCommand;

        _pageNavigationService.ShowModalAsync(viewModel, TransitionAnimation.None);
    }
}
