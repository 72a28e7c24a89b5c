/*
 * Shows a large preview of one attachment above a horizontal strip of thumbnails, with a toolbar
 * holding the file name, a back button and an Open button. InitializeContent builds the layout,
 * and OnShow then selects the view model's current attachment. Each later thumbnail tap goes
 * through AttachmentItemSelected, which sets the shared SelectedAttachment, retitles the toolbar
 * and starts an async preview load. The loader switches between three overlapping children (the
 * decoded image, a placeholder and a spinner). It drops a finished download if the selection
 * changed while it was waiting.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class AttachmentPreviewView : ToolBarContentView<AttachmentPreviewViewModel>
	{
		private ImageView _defaultImage;
		private ImageView _image;
		private ProgressBar _progressIndicator;

		private ListThumbnailSliderView _thumbnails;

		public AttachmentPreviewView (MainActivity mainActivity, AttachmentPreviewViewModel viewModel) : base (mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar (ToolBar toolBar)
		{
			ToolBarButton actionButton = new ToolBarButton (Context, SystemButtonType.DefaultGrey, AppStrings.Open, ViewModel.ViewAttachment);
			toolBar.RightView = actionButton;

			// SelectedAttachment must already be set when the toolbar is built, because FileName
			// is read here without a null check; AttachmentItemSelected refreshes the title on
			// each later selection.
			toolBar.Title = ViewModel.SelectedAttachment.FileName;

			toolBar.LeftView = new ToolBarButton (Context, SystemButtonType.Back, () => ViewModel.PopViewFromWorkspace ());
		}
		
		protected override void OnShow ()
		{
			ViewModel.SendScreenData ();
			// All three preview children start as Gone, so re-selecting the current attachment on
			// each show is what highlights its thumbnail and loads its preview.
			AttachmentItemSelected (ViewModel.SelectedAttachment);
			
			base.OnShow ();
		}

		protected override void InitializeContent (ContentHolder contentHolder)
		{
			RelativeLayout layout = new RelativeLayout (Context);

			// ShowItem routes every thumbnail tap into AttachmentItemSelected; the `as` cast
			// yields null when the view model's collection is not an IEnumerable<Entity>.
			_thumbnails = new ListThumbnailSliderView (Context)
			{
				Attachments = ViewModel.Attachments as IEnumerable<Entity>,
				ShowItem = AttachmentItemSelected
			};

			// The strip spans the full width at the bottom, with 10 dip of margin above and below.
			RelativeLayout.LayoutParams listParams = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			listParams.AddRule (LayoutRules.AlignParentBottom);
			listParams.AddRule (LayoutRules.AlignParentLeft);
			listParams.AddRule (LayoutRules.AlignParentRight);
			int extraMargin = GraphicsHelper.ConvertDipsToPixel (10);
			listParams.SetMargins (0, extraMargin, 0, extraMargin);

			ContentHolder imageHolder = new ContentHolder (Context)
			{
				Background = new ColorDrawable (ColorHelper.Paper)
			};
			RelativeLayout imageLayout = new RelativeLayout (Context);
			imageHolder.AddView (imageLayout, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			RelativeLayout.LayoutParams imageParams = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			imageParams.AddRule (LayoutRules.AlignParentTop);
			imageParams.AddRule (LayoutRules.AlignParentLeft);
			imageParams.AddRule (LayoutRules.AlignParentRight);
			// The preview area fills the space from the top down to the thumbnail strip.
			imageParams.AddRule (LayoutRules.Above, _thumbnails.Id);

			_defaultImage = new ImageView (Context)
			{
				Visibility = ViewStates.Gone
			};
			_defaultImage.SetForegroundGravity (GravityFlags.Center);
			_defaultImage.SetImageResource (Resource.Drawable.attachment_none_large);
			
			RelativeLayout.LayoutParams defaultImageParams = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			defaultImageParams.AddRule(LayoutRules.CenterInParent);
			
			_image = new ImageView (Context)
			{
				Visibility = ViewStates.Gone
			};
			// FitCenter scales the bitmap to fit the area while keeping its aspect ratio.
			_image.SetScaleType (ImageView.ScaleType.FitCenter);
			_image.SetForegroundGravity (GravityFlags.Center);
			
			RelativeLayout.LayoutParams imagePreviewParams = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			imagePreviewParams.AddRule (LayoutRules.CenterInParent);

			_progressIndicator = new ProgressBar (Context)
			{
				Indeterminate = true,
				Visibility = ViewStates.Gone
			};
			_progressIndicator.SetForegroundGravity (GravityFlags.Center);

			// The spinner is a fixed 70 dip square centred over the preview area.
			int sizeInPx = GraphicsHelper.ConvertDipsToPixel (70);
			RelativeLayout.LayoutParams progressIndicatorParams = new RelativeLayout.LayoutParams (sizeInPx, sizeInPx);
			progressIndicatorParams.AddRule (LayoutRules.CenterInParent);
			
			// Children are added in this order, so a visible spinner draws on top of either image.
			imageLayout.AddView (_defaultImage, defaultImageParams);
			imageLayout.AddView (_image, imagePreviewParams);
			imageLayout.AddView (_progressIndicator, progressIndicatorParams);

			layout.AddView (_thumbnails, listParams);
			layout.AddView (imageHolder, imageParams);

			contentHolder.AddView (layout, new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

			base.InitializeContent (contentHolder);
		}

		/// <summary>
		/// Order matters: SelectedAttachment must be updated before StartLoadingPreview, which
		/// reads it both to pick the attachment and to detect a stale result.
		/// </summary>
		private void AttachmentItemSelected (IAttachmentEntity attachment)
		{
			ViewModel.SelectedAttachment = attachment;
			ToolBar.Title = ViewModel.SelectedAttachment.FileName;
			_thumbnails.SelectItem(attachment);
			
			StartLoadingPreview ();
		}

		/// <summary>
		/// The attachment is captured before the await so the finished download can be compared
		/// with whatever is selected by then.
		/// </summary>
		private async void StartLoadingPreview ()
		{
			IAttachmentEntity attachment = ViewModel.SelectedAttachment;
			string documentPath = ViewModel.GetPreviewImageDocumentPath (attachment);
			
			ShowLoadingIndicator ();
    	
			// Because && binds tighter than ||, the placeholder is shown either when no preview
			// exists or when the attachment is an Entity still in the New state; no download is
			// attempted in either case.
			if (!attachment.PreviewAvailable || attachment is Entity a && a.EntityState == EntityState.New)
			{
				ShowDefaultImage ();
				HideLoadingIndicator ();
				return;
			}

			bool downloadSuccess = await AttachmentHelper.DownloadAttachmentPreview (attachment.Id.ToString (), documentPath, DownloadSize.ViewSize);
			if (!downloadSuccess)
			{
				ShowDefaultImage ();
				HideLoadingIndicator ();
				return;
			}

			// If another thumbnail was picked during the download, only the spinner is hidden and
			// the image is left to the newer load.
			if (attachment != ViewModel.SelectedAttachment)
			{
				HideLoadingIndicator ();
				return;
			}

			// The bitmap is decoded from the file the download wrote at documentPath.
			Bitmap bitmap = BitmapFactory.DecodeFile (documentPath);
			_image.SetImageBitmap (bitmap);
			_image.Visibility = ViewStates.Visible;
			HideLoadingIndicator ();
		}

		private void ShowDefaultImage()
		{
			HideLoadingIndicator();
			_image.Visibility = ViewStates.Gone;
			_defaultImage.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// All three children are centred in the same area, so showing the spinner hides both
		/// images to keep only one visible.
		/// </summary>
		private void ShowLoadingIndicator ()
		{
			_image.Visibility = ViewStates.Gone;
			_defaultImage.Visibility = ViewStates.Gone;
			_progressIndicator.Visibility = ViewStates.Visible;
		}

		private void HideLoadingIndicator ()
		{
			_progressIndicator.Visibility = ViewStates.Gone;
		}
	}
}
