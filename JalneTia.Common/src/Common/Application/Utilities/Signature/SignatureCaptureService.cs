/*
 * Opens the signature pad as a modal. The pad's view model comes from the route service and
 * receives the caller's default name and callbacks. On tablets the device is first locked to
 * landscape and the service pauses briefly before showing the modal.
 */
using JalneTia.Common.Application.Utilities.Signature.Interfaces;
using JalneTia.Common.Application.Utilities.Signature.Models.Requests;
using JalneTia.Common.Models.Signatures;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

namespace JalneTia.Common.Application.Utilities.Signature;

public class SignatureCaptureService : ISignatureCaptureService
{
    private readonly IRouteService _routeService;
    private readonly IPageNavigationService _pageNavigationService;
    private readonly IDeviceService _deviceService;
    private readonly IDeviceInfoService _deviceInfoService;

    public SignatureCaptureService(
        IRouteService routeService,
        IPageNavigationService pageNavigationService,
        IDeviceService deviceService,
        IDeviceInfoService deviceInfoService)
    {
        _routeService = routeService;
        _pageNavigationService = pageNavigationService;
        _deviceService = deviceService;
        _deviceInfoService = deviceInfoService;
    }

    /// <summary>
    /// Being async void, this returns to the caller at the first await. The caller gets no task to
    /// await or to observe errors from.
    /// </summary>
    public async void CaptureSignature(SignatureCaptureRequest request)
    {
        var viewModel = (SignaturePadViewModel)_routeService.GetViewModel("/utilities/Signature");
        viewModel.Name = request.DefaultName;
        // Wrapping the request's callbacks means the view model always gets a delegate. A null
        // callback in the request becomes a completed no-op.
        viewModel.SignedFunc = async response =>
        {
            await (request.SignedFunc?.Invoke(response) ?? Task.CompletedTask);
        };

        viewModel.CancelledFunc = async () =>
        {
            await (request.CancelledFunc?.Invoke() ?? Task.CompletedTask);
        };
        
        // Orientation is handled before ShowModal, so on tablets the pad appears only after the
        // lock and pause.
        await LockOrientationAsync();

        _pageNavigationService.ShowModal(viewModel, TransitionAnimation.Slide);
    }

    /// <summary>
    /// Non-tablets return at once. Tablets are locked to landscape and then wait 300 ms before the
    /// method completes.
    /// </summary>
    private async Task LockOrientationAsync()
    {
        if(_deviceInfoService.GetFormFactor() != DeviceFormFactors.Tablet)
            return;
        
        _deviceService.LockOrientation(DeviceOrientation.Landscape);
        
        await Task.Delay(300);
    }
}
