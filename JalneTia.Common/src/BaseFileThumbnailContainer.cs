using JalneTia.Common.Application.Notes.Models;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;

namespace JalneTia;

/// <summary>
/// Base class for file thumbnail containers that use 16:9 aspect ratio
/// (images and videos)
/// </summary>
public abstract class BaseFileThumbnailContainer : ContentView
{
    #region Constants
    /// <summary>
    /// Width divided by this ratio gives the height, so 16:9 makes a landscape box shorter than its
    /// width.
    /// </summary>
    protected const double LandscapeAspectRatio = 16.0 / 9.0; // 1.777...
    protected const double PortraitAspectRatio = 1.0; // 1:1 for portrait photos
    #endregion

    #region Bindable Properties
    public static BindableProperty ViewDataProperty =
        BindableProperty.Create(
            nameof(ViewData),
            typeof(FileAttachmentViewData),
            typeof(BaseFileThumbnailContainer),
            default(FileAttachmentViewData),
            propertyChanged: OnViewDataSet);

    public static BindableProperty LastProcessingStateProperty =
        BindableProperty.Create(
            nameof(LastProcessingState),
            typeof(NoteProcessingState?),
            typeof(BaseFileThumbnailContainer),
            default(NoteProcessingState?),
            propertyChanged: OnLastProcessingStateSet);
    #endregion

    #region Private Fields
    private double _imageContainerHeight;
    #endregion

    #region Public Properties
    public FileAttachmentViewData? ViewData
    {
        get => (FileAttachmentViewData?)GetValue(ViewDataProperty);
        set => SetValue(ViewDataProperty, value);
    }

    public NoteProcessingState? LastProcessingState
    {
        get => GetValue(LastProcessingStateProperty) as NoteProcessingState?;
        set => SetValue(LastProcessingStateProperty, value);
    }

    /// <summary>
    /// Plain CLR property rather than bindable; OnPropertyChanged still lets bindings follow it.
    /// </summary>
    public double ImageContainerHeight
    {
        get => _imageContainerHeight;
        set
        {
            // Only update if the change is significant (more than 0.1 pixel)
            if (Math.Abs(_imageContainerHeight - value) > 0.1)
            {
                // Changes of 0.1 or less are dropped so that tiny layout rounding does not raise
                // change notices and start another layout pass.
                _imageContainerHeight = value;
                OnPropertyChanged();
			}
        }
    }
    #endregion

    #region Property Changed Handlers
    private static void OnViewDataSet(BindableObject bindable, object oldValue, object newValue)
    {
        // Clearing ViewData to null never reaches the derived handler, so derived classes keep
        // their last state until a new attachment arrives.
        if (bindable is BaseFileThumbnailContainer container && newValue != null)
        {
            container.OnViewDataSet(newValue as FileAttachmentViewData);
        }
    }

    private static void OnLastProcessingStateSet(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is BaseFileThumbnailContainer container)
        {
            // Unlike ViewData, a null state is passed on, so derived classes must handle null.
            container.OnLastProcessingStateSet(newValue as NoteProcessingState?);
        }
    }
    #endregion


    #region Protected Methods

    /// <summary>
    /// Calculates the target height for image containers based on aspect ratio
    /// Uses default 16:9 for regular media files (videos, etc.)
    /// </summary>
    protected virtual double CalculateContainerHeight(double width, double targetAspectRatio = LandscapeAspectRatio)
    {
        // Returns 0 until the width is laid out and an attachment is bound, so no height exists
        // for an empty container. Example: width 320 at 16:9 gives 180; at 1:1 it gives 320.
        if (width <= 0 || this.ViewData == null)
            return 0;
        
        return width / targetAspectRatio;
    }

    /// <summary>
    /// Called when ViewData is set - override in derived classes
    /// </summary>
    protected virtual void OnViewDataSet(FileAttachmentViewData? newViewData)
    {
        // Base implementation - override in derived classes
    }

    /// <summary>
    /// Called when LastProcessingState is set - override in derived classes
    /// </summary>
    protected virtual void OnLastProcessingStateSet(NoteProcessingState? processingState)
    {
        // Base implementation - override in derived classes
    }

    /// <summary>
    /// Checks if the attachment processing has failed based on the processing state
    /// </summary>
    protected bool IsAttachmentProcessingFailed(NoteProcessingState? processingState)
    {
        // Counts as failed both when the upload ended (failed or cancelled) and when processing
        // failed, including the retry queue after a failure. A null state, meaning none reported
        // yet, is never a failure.
        return processingState == NoteProcessingState.UploadFailed ||
               processingState == NoteProcessingState.FileCouldNotBeLoaded ||
               processingState == NoteProcessingState.ProcessFailed ||
               processingState == NoteProcessingState.FileBlacklisted ||
               processingState == NoteProcessingState.FileOversized;
    }
    #endregion
}
