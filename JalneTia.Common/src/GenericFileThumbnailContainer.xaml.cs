/*
 * Displays a generic file thumbnail only when an attachment has no preview path and its processing
 * hasn't failed, sizing the image container from the current width at a landscape aspect ratio.
 */
using Microsoft.Maui.Controls.Xaml;
using JalneTia.Common.Application.Notes.Models;

namespace JalneTia;

[XamlCompilation( XamlCompilationOptions.Compile )]
public partial class GenericFileThumbnailContainer : BaseFileThumbnailContainer
{
    public GenericFileThumbnailContainer()
    {
        InitializeComponent();
    }


    #region Overrides of VisualElement


    protected override void OnSizeAllocated( double width, double height )
    {
        base.OnSizeAllocated( width, height );
        // Runs after the base call so the height uses the newly allocated width.
        this.AdjustHeight();
    }


    #endregion


    #region Private methods


    private void AdjustHeight() => this.ImageContainerHeight = this.CalculateContainerHeight( this.Width, LandscapeAspectRatio );


    #endregion


    #region Overrides of BaseFileThumbnailContainer


    protected override void OnViewDataSet( FileAttachmentViewData newViewData )
    {
        base.OnViewDataSet( newViewData );
        bool isvisible = string.IsNullOrEmpty( this.ViewData.PreviewPath ) && !this.IsAttachmentProcessingFailed( newViewData.LastProcessingState );
        this.IsVisible = isvisible;
        // Hidden views skip the height update; the next size allocation recalculates it.
        if( isvisible )
            this.AdjustHeight();
    }


    #endregion
}
