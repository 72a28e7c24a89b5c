/*
 * Displays an error thumbnail for a file attachment and is visible only when
 * IsAttachmentProcessingFailed reports the last processing state as failed. Setting view data
 * picks a message from that state. Unless the attachment has a preview, the image container is
 * sized to a landscape ratio of the current width, both when view data is set and after each size
 * allocation.
 */
using CommunityToolkit.Maui.Markup;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using JalneTia.Common.Application.Notes.Models;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia;

public partial class ErrorFileThumbnailContainer : BaseFileThumbnailContainer
{
	public ErrorFileThumbnailContainer()
	{
		InitializeComponent();
	}

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // This call must come after 'base.OnSizeAllocated(width, height)'
        AdjustHeight();
    }

    private void AdjustHeight()
    {
        // A preview keeps its own height; null view data falls through and is sized.
        if (ViewData?.HasPreview == true)
        {
            return;
        }

        ImageContainerHeight = CalculateContainerHeight(width: Width, LandscapeAspectRatio);
    }

    protected override void OnViewDataSet(FileAttachmentViewData newViewData)
    {
        base.OnViewDataSet(newViewData);

        bool hasAttachmentProcessingFailed = IsAttachmentProcessingFailed(newViewData.LastProcessingState);
        IsVisible = hasAttachmentProcessingFailed;

        // Any state other than the three listed clears the message.
        ErrorMessageLabel.Text = newViewData.LastProcessingState switch
        {
            NoteProcessingState.FileOversized => AppStrings.NoteAttachmentOverSizedMessage,
            NoteProcessingState.FileBlacklisted => AppStrings.NoteAttachmentNotSupportedMessage,
            NoteProcessingState.ProcessFailed => AppStrings.ErrorProcessingAttachment,
            _ => string.Empty
        };

        // Hidden containers skip resizing until their next size allocation.
        if (hasAttachmentProcessingFailed)
        {
            AdjustHeight();
        }
    }
}
