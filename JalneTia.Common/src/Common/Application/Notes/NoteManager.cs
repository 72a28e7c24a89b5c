/*
 * Starts quick-note creation for a job. If file attachments are available, CreateQuickNoteAsync
 * shows an action sheet offering camera, photo library, text or file notes; if not, it opens a
 * text note straight away. Each creation path sends a QuickNotes click analytics event and gathers
 * input where needed. It then resolves the matching quick-note view model by route, sets ParentId
 * to the job id and shows it modally. The photo, camera and file paths return without opening
 * anything when no input comes back.
 */
using Mellatra.Core.Application.Notes.Interfaces;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Infrastructure.Analytics;
using Mellatra.Core.Infrastructure.Analytics.Request;
using Mellatra.Core.Infrastructure.Camera.Interfaces;
using Mellatra.Core.Infrastructure.FilePickers;
using Mellatra.Core.Infrastructure.FilePickers.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Enumerations;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using JalneTia.Common.Services.FilePicker;

namespace JalneTia.Common.Application.Notes;

public class NoteManager : INoteManager
{
    private readonly IPageNavigationService _pageNavigationService;
	private readonly IRouteService _routeService;
	private readonly IAnalytics _analytics;
    private readonly ICameraService _cameraService;
    private readonly IImagePickerService _imagePickerService;
    private readonly IFilePickerService _filePickerService;
    private readonly IActionSheetService _actionSheetService;
	private readonly IFeatureAccessService _featureAccessService;

    public NoteManager(IPageNavigationService pageNavigationService,
		IRouteService routeService,
		IAnalytics analytics,
		ICameraService cameraService,
		IImagePickerService imagePickerService,
		IFilePickerService filePickerService,
		IActionSheetService actionSheetService,
		IFeatureAccessService featureAccessService)
    {
        _pageNavigationService = pageNavigationService;
		_routeService = routeService;
		_analytics = analytics;
        _cameraService = cameraService;
        _imagePickerService = imagePickerService;
        _filePickerService = filePickerService;
		_actionSheetService = actionSheetService;
		_featureAccessService = featureAccessService;
    }

    public Task CreateQuickNoteAsync(Guid jobId)
    {
		if(_featureAccessService.IsFileAttachmentsAvailable())
			return CreateQuickNoteActionSheetAsync(jobId);

        // With no attachment support the text note opens synchronously, and an already completed
        // task is returned.
        CreateQuickTextNote(jobId);
		
        return Task.CompletedTask;
    }

    private async Task CreateQuickNoteActionSheetAsync(Guid jobId)
    {
        // The camera, photo and file methods are async void, so these callbacks return as soon as
        // those methods first await, before picking ends.
        var request = new ShowActionSheetRequest()
        {
            Options = new List<ActionSheetOption>()
            {
                new (AppStrings.QuickNoteActionSheetTakePhoto, () => CreateQuickCameraPhotosNote(jobId)),
                new (AppStrings.QuickNoteActionSheetChoosePhotos, () => CreateQuickPickPhotosNote(jobId)),
                new (AppStrings.QuickNoteActionSheetCreateTextNote, () => CreateQuickTextNote(jobId)),
                new (AppStrings.QuickNoteActionSheetChooseFiles, () => CreateQuickPickFilesNote(jobId))
            }
        };

        await _actionSheetService.ShowAsync(request);
    }

    public void CreateQuickTextNote(Guid jobId)
    {
        _analytics.SendEvent(new SendEventRequest()
        {
            Category = "QuickNotes",
            Action = "Click",
            Label = "NoteTypeText",
        });

        // The cast expects this route to resolve to this view model type; any other type throws
        // InvalidCastException.
        var vm = (QuickTextNoteDetailViewModel) _routeService.GetViewModel("/quicknote/text");
		// ParentId is set before ShowModal so the note is tied to the job when the page appears.
		vm.ParentId = jobId;

		// Only the text note slides in; the photo, camera and file modals open with no transition.
		_pageNavigationService.ShowModal(vm, TransitionAnimation.Slide);
    }

    /// <summary>
    /// Being async void, this can't be awaited, and callers don't receive its exceptions.
    /// </summary>
    public async void CreateQuickPickPhotosNote(Guid jobId)
    {
        _analytics.SendEvent(new SendEventRequest()
        {
            Category = "QuickNotes",
            Action = "Click",
            Label = "NoteTypeImageGallery",
        });

        // Materialised once so the emptiness check and AddRange don't enumerate the picker result
        // twice.
        var assetPath = (await _imagePickerService.PickPhotosAsync(AppStrings.PickPhotoFromLibrary)).ToArray();

		// An empty selection opens no modal and the analytics event above is still sent.
		if(!assetPath.Any())
            return;

		var vm = (QuickPickPhotosNoteDetailViewModel) _routeService.GetViewModel("/quicknote/photo");
		
		vm.ParentId = jobId;
		// Picked paths are handed to the view model before it is shown.
		vm.PendingProcessAssetPaths.AddRange(assetPath);

        _pageNavigationService.ShowModal(vm, TransitionAnimation.None);
    }

    public async void CreateQuickCameraPhotosNote(Guid jobId)
    {
        _analytics.SendEvent(new SendEventRequest()
        {
            Category = "QuickNotes",
            Action = "Click",
            Label = "NoteTypeImageCamera",
        });

        var assetPath = await _cameraService.TakePhotoAsync();

        // A null path opens nothing, though the click was already recorded in analytics.
        if (assetPath == null)
            return;

		var vm = (QuickCameraPhotosNoteDetailViewModel) _routeService.GetViewModel("/quicknote/camera");

		vm.ParentId = jobId;
		// Exactly one captured path is added, where the gallery and file paths add ranges.
		vm.PendingProcessAssetPaths.Add(assetPath);

        _pageNavigationService.ShowModal(vm, TransitionAnimation.None);
    }

    public async void CreateQuickPickFilesNote(Guid jobId)
    {
        _analytics.SendEvent(new SendEventRequest
        {
            Category = "QuickNotes",
            Action = "Click",
            Label = "NoteTypeFile"
        });

        // Follows the photo-gallery flow: materialise once, stop on empty, then hand the paths to
        // the file note view model.
        var paths = (await _filePickerService.PickFiles(new FilePickParams())).ToArray();

        if (!paths.Any())
            return;

        var vm = (QuickFilesNoteDetailViewModel) _routeService.GetViewModel("/quicknote/file");

        vm.ParentId = jobId;
        vm.PendingProcessAssetPaths.AddRange(paths);

        _pageNavigationService.ShowModal(vm, TransitionAnimation.None);
    }
}
