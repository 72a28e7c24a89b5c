/*
 * Sizes an image attachment thumbnail so that its container height follows the preview image's
 * shape. When view data arrives, the control shows itself only if a preview exists, fades when
 * processing failed, reads the preview's pixel size through the image utility service, stores a
 * clamped aspect ratio and raises ImageLoaded. Later layout passes reuse that stored ratio to
 * recompute the height for the new width.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using System;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Infrastructure.Images.Interfaces;
using Platform = Microsoft.Maui.ApplicationModel.Platform;

namespace JalneTia;

public partial class ImageFileThumbnailContainer : BaseFileThumbnailContainer
{
    private double _imageContainerHeight;

    public event EventHandler ImageLoaded;

    public double ImageContainerHeight
    {
        get => _imageContainerHeight;
        set
        {
            // The 0.1 tolerance skips change notifications for tiny differences, such as 200.05
            // against 200.
            if (Math.Abs(_imageContainerHeight - value) > 0.1)
            {
                _imageContainerHeight = value;
                OnPropertyChanged(nameof(ImageContainerHeight));
            }
        }
    }
    /// <summary>
    /// Ratio used until an image size has been read; 16:9 by default.
    /// </summary>
    private double _currentDisplayAspectRatio = 16d / 9d;

    public ImageFileThumbnailContainer()
    {
        InitializeComponent();
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        ImageContainerHeight = Width > 0 ? CalculateContainerHeight(width, _currentDisplayAspectRatio) : 0;
    }

    private double GetAppropriateDisplayAspectRatio(double width, double height)
    {
        // Worked case: a 1000×2000 image gives 0.5, below 1, so 1 is returned and the image is
        // shown square.
        double currentAspectRatio = width / height;

        // For landscape images, use the landscape aspect ratio.
        if (currentAspectRatio > LandscapeAspectRatio)
        {
            return LandscapeAspectRatio;
        }

        // Don't allow image to be shown taller than it is wide.
        if (currentAspectRatio < 1)
        {
            return 1;
        }

        return currentAspectRatio;
    }

    protected override void OnViewDataSet(Common.Application.Notes.Models.FileAttachmentViewData newViewData)
    {
        base.OnViewDataSet(newViewData);

        IsVisible = !string.IsNullOrEmpty(ViewData.PreviewPath) && ViewData.HasPreview;

        // Failed items stay in the layout but are drawn at 20% opacity.
        Opacity = IsVisible && IsAttachmentProcessingFailed(newViewData.LastProcessingState) ? 0.2 : 1;

        if (ViewData?.HasPreview != true)
        {
            return;
        }

        var imageSource = ImageSource.FromFile(ViewData.PreviewPath) as FileImageSource;

        if (imageSource == null)
        {
            return;
        }

        // If the size cannot be read, the height stays as it was and ImageLoaded is not raised.
        var sizeResult = AppContext.GetService<IImageUtilityService>().GetImageSize(imageSource);

        if (!sizeResult.HasValue)
        {
            return;
        }

        AdjustSize(sizeResult.Value.Width, sizeResult.Value.Height);

        ImageLoaded?.Invoke(this, EventArgs.Empty);
    }

    private void AdjustSize(double imageWidth, double? imageHeight = null)
    {
        // Without a height, the stored ratio is kept.
        double displayAspectRatio = imageHeight.HasValue ? GetAppropriateDisplayAspectRatio(imageWidth, imageHeight.Value) : _currentDisplayAspectRatio;

        _currentDisplayAspectRatio = displayAspectRatio;
        ImageContainerHeight = CalculateContainerHeight(Width, displayAspectRatio);
    }
}
