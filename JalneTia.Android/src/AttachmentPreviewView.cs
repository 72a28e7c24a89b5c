/*
 * Shows a large preview of the selected attachment above a strip of thumbnails. Showing the view
 * or tapping a thumbnail both go through AttachmentItemSelected. That method updates the view
 * model's selection, the toolbar title and the thumbnail highlight, then starts an asynchronous
 * preview load. The default image, the bitmap image and the progress bar are built in
 * InitializeContent and stack in one container. The show/hide helpers switch which of them is
 * visible. A preview that finishes downloading after the selection has changed is dropped rather
 * than shown.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Mellatra.Core;
using Mellatra.Core.Application.Files;
using Mellatra.Core.Extensions;

namespace JalneTia
{
    public class AttachmentPreviewView : ToolBarContentView<AttachmentPreviewViewModel>
    {
        public AttachmentPreviewView(MainActivity mainActivity, AttachmentPreviewViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }
        
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // The right-hand Open button hands the current selection to the view model's
            // ViewAttachment.
            var toolBarButton = new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Open, ViewModel.ViewAttachment);
            
            toolBar.RightView = toolBarButton;
            
            // This sets the title only once at setup; AttachmentItemSelected updates it each time
            // the selection changes.
            toolBar.Title = ViewModel.SelectedAttachment.FileName;

            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.PopViewFromWorkspace());
        }

        protected override void OnShow()
        {
            // The preview for the current selection is reloaded every time the view is shown,
            // before the base class runs its own show logic.
            AttachmentItemSelected(ViewModel.SelectedAttachment);
            
            base.OnShow();
        }

        private ImageView _defaultImage;
        private ImageView _image;
        private ProgressBar _progressIndicator; 
        private ListThumbnailSliderView _thumbnails;

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var mainView = new RelativeLayout(Context);

            // The `as` cast makes Attachments null when the view model's collection is not an
            // IEnumerable<Entity>. Picking a thumbnail calls back into AttachmentItemSelected.
            _thumbnails = new ListThumbnailSliderView(Context)
            {
                Attachments = ViewModel.Attachments as IEnumerable<Entity>,
                ShowItem = AttachmentItemSelected,
            };

            // The thumbnail strip spans the full width, is pinned to the bottom, and has a 10-dip
            // margin above and below.
            var thumbnailParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            
            thumbnailParams.AddRule(LayoutRules.AlignParentBottom);
            thumbnailParams.AddRule(LayoutRules.AlignParentLeft);
            thumbnailParams.AddRule(LayoutRules.AlignParentRight);

            int thumbnailMargin = GraphicsHelper.ConvertDipsToPixel(10);
            
            thumbnailParams.SetMargins(0, thumbnailMargin, 0, thumbnailMargin);
            
            var viewContainer = new ContentHolder(Context)
            {
                Background = new ColorDrawable(ColorHelper.Paper),
            };

            var attachmentContainer = new RelativeLayout(Context);
            
            viewContainer.AddView(attachmentContainer, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            
            var imageParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            
            imageParams.AddRule(LayoutRules.AlignParentTop);
            imageParams.AddRule(LayoutRules.AlignParentLeft);
            imageParams.AddRule(LayoutRules.AlignParentRight);
            // The preview container is laid out above the thumbnail strip and takes up all the
            // height that remains.
            imageParams.AddRule(LayoutRules.Above, _thumbnails.Id);

            _defaultImage = new ImageView(Context)
            {
                Visibility = ViewStates.Gone,
            };
            
            _defaultImage.SetForegroundGravity(GravityFlags.Center);
            _defaultImage.SetImageResource(Resource.Drawable.UIKButtonAttachPhotos);
            
            var defaultImageParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            
            defaultImageParams.AddRule(LayoutRules.CenterInParent);

            _image = new ImageView(Context)
            {
                Visibility = ViewStates.Gone,
            };

            // FitCenter scales the whole bitmap to fit the view while keeping its aspect ratio.
            _image.SetScaleType(ImageView.ScaleType.FitCenter);
            
            _image.SetForegroundGravity(GravityFlags.Center);

            var imageFrameParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            
            imageFrameParams.AddRule(LayoutRules.CenterInParent);

            // An indeterminate spinner, 70 dips square and centred, is shown while a preview
            // downloads.
            _progressIndicator = new ProgressBar(Context)
            {
                Indeterminate = true,
                Visibility = ViewStates.Gone,
            };

            _progressIndicator.SetForegroundGravity(GravityFlags.Center);

            var progressIndicatorSize = GraphicsHelper.ConvertDipsToPixel(70);

            var progressIndicatorParams = new RelativeLayout.LayoutParams(progressIndicatorSize, progressIndicatorSize);
            progressIndicatorParams.AddRule(LayoutRules.CenterInParent);

            // Children added later draw on top, so the progress bar covers both images.
            attachmentContainer.AddView(_defaultImage, defaultImageParams);
            attachmentContainer.AddView(_image, imageFrameParams);
            attachmentContainer.AddView(_progressIndicator, progressIndicatorParams);

            mainView.AddView(_thumbnails, thumbnailParams);
            mainView.AddView(viewContainer, imageParams);
            
            contentHolder.SetBackgroundColor(ColorHelper.Paper);
            contentHolder.AddView(mainView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            base.InitializeContent(contentHolder);
        }
        
        /// <summary>
        /// Each path that changes the selection uses this method, so the view model, toolbar title
        /// and thumbnail highlight stay in step before loading starts.
        /// </summary>
        void AttachmentItemSelected(IAttachmentEntity attachment)
        {
            ViewModel.SelectedAttachment = attachment;
            
            ToolBar.Title = ViewModel.SelectedAttachment.FileName;
            
            _thumbnails.SelectItem(attachment);
            
            StartLoadingPreview();
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and several loads can be running at
        /// once when the user taps quickly.
        /// </summary>
        private async void StartLoadingPreview()
        {
            // The selection is captured before the await so it can be compared with the selection
            // when the download finishes.
            var attachment = ViewModel.SelectedAttachment;
            var documentPath = ViewModel.GetPreviewImageDocumentPath(attachment);
            
            ShowLoadingIndicator();

            // Attachments without a preview, and entities marked Deleted, go straight to the
            // placeholder without downloading anything.
            if (!attachment.PreviewAvailable || (attachment is Entity entity && entity.EntityState == EntityState.Deleted))
            {
                ShowDefaultImage();
                HideLoadingIndicator();
                return;
            }
            
            // A download that returns false also falls back to the placeholder image.
            if (!await AttachmentHelper.DownloadAttachmentPreview(attachment.Id.ToString(), documentPath))
            {
                ShowDefaultImage();
                HideLoadingIndicator();
                return;
            }

            // If the user picked another attachment during the download, this result is dropped so
            // it cannot overwrite the newer selection's preview.
            if (attachment != ViewModel.SelectedAttachment)
            {
                HideLoadingIndicator();
                return;
            }
            
            // The bitmap is decoded from the local storage file that the download wrote for this
            // document path.
            var photo = BitmapFactory.DecodeFile(Mellatra.Core.Application.Files.FileHelper.GetLocalStorageFileName(documentPath));
            _image.SetImageBitmap(photo);

            _image.Visibility = ViewStates.Visible;
            
            HideLoadingIndicator();
        }

        /// <summary>
        /// Hides the spinner and the bitmap and shows the placeholder.
        /// </summary>
        void ShowDefaultImage()
        {
            HideLoadingIndicator();
            
            _image.Visibility = ViewStates.Gone;
            _defaultImage.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Hides both images so that only the spinner is visible while a load is running.
        /// </summary>
        void ShowLoadingIndicator()
        {
            _image.Visibility = ViewStates.Gone;
            _defaultImage.Visibility = ViewStates.Gone;
            _progressIndicator.Visibility = ViewStates.Visible;
        }

        void HideLoadingIndicator()
        {
            _progressIndicator.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Makes the same pop call as the toolbar's back button.
        /// </summary>
        void ClickedBack()
        {
            ViewModel.PopViewFromWorkspace();
        }
    }
}
