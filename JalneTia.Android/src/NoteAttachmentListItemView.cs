/*
 * Shows one attachment as a list row: a text label bound one-way to the attachment's FileName, an
 * inflated 80 dip thumbnail frame with a progress spinner on the left, and an optional round
 * button on the right that raises ExtraActionsButtonClicked. OnBind sets Attachment and starts an
 * async thumbnail download, and OnUnbind clears it. After its await, the load checks the shared
 * _attachment field to notice that the row was rebound or unbound meanwhile.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class NoteAttachmentListItemView : ListAccessoryView
	{
		private ImageView _defaultImage;
		private ImageView _image;
		private ProgressBar _progressIndicator;

		private IAttachmentEntity _attachment;
		private bool _showExtraActionsButton;

		public event Action ExtraActionsButtonClicked;

		protected TextView TextView { get; set; }

		public virtual string Text
		{
			get
			{
				return TextView.Text;
			}
			set
			{
				// Equal text is ignored, so no change notification fires.
				if (value == TextView.Text)
				{
					return;
				}

				TextView.Text = value;
				RaisePropertyChanged();
			}
		}

		public IAttachmentEntity Attachment
		{
			get
			{
				return _attachment;
			}
			set
			{
				if (_attachment == value)
				{
					return;
				}

				_attachment = value;
                // Clearing first drops the binding to the previous attachment, so a reused row
                // stops following it; with null, no new binding is made and Text keeps its last
                // value.
                Bindings.Clear();
				if (value != null)
				{
				    Bindings.Add("Text", value, "FileName", BindingMode.OneWay);
                }
				RaisePropertyChanged();
			}
		}

		public bool ShowExtraActionsButton
		{
			get
			{
				return _showExtraActionsButton;
			}
			set
			{
				if (_showExtraActionsButton == value)
				{
					return;
				}

				_showExtraActionsButton = value;
				RaisePropertyChanged();

				// Turning the button off removes it; each switch back on builds a fresh one.
				if (!_showExtraActionsButton)
				{
					RightAccessoryView = null;
				}
				else
				{
					SetupExtraActionsButton();
				}
			}
		}

		public NoteAttachmentListItemView(Context context)
			: base(context)
		{
			Initialize();
		}

		public NoteAttachmentListItemView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		protected NoteAttachmentListItemView(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Initialize();
		}
        
		public NoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			SetContentView(Resource.Layout.ListAttachmentListItemView);
			TextView = FindViewById<TextView>(Resource.Id.textLabel);
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.leftAccessoryContentHolder);
			RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.rightAccessoryContentHolder);

			var layoutInflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);

			// With a null parent, the inflated root normally has no LayoutParameters, so the 80 by
			// 80 dip fallback below applies; if it does have some, they are copied instead.
			var imageViewWithProgressIndicator = (FrameLayout)layoutInflater.Inflate(Resource.Layout.ListFileListItemView, null);

			int imageWidthAndHeight = GraphicsHelper.ConvertDipsToPixel(80);

			var layoutParams = imageViewWithProgressIndicator.LayoutParameters != null ?
			new LinearLayout.LayoutParams(imageViewWithProgressIndicator.LayoutParameters) :
			new LinearLayout.LayoutParams(imageWidthAndHeight, imageWidthAndHeight);

			int horizontalPadding = GraphicsHelper.ConvertDipsToPixel(15);
			int verticalPadding = GraphicsHelper.ConvertDipsToPixel(2);
			layoutParams.SetMargins(horizontalPadding, verticalPadding, horizontalPadding, verticalPadding);

			imageViewWithProgressIndicator.LayoutParameters = layoutParams;

			LeftAccessoryView = imageViewWithProgressIndicator;

			var cardView = imageViewWithProgressIndicator.FindViewById<CardView>(Resource.Id.cardView);
			cardView.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.white_rounded_dropshadow);

			// Two image views share the frame: _defaultImage is the generic icon and _image the
			// downloaded thumbnail; the Show methods keep at most one of them visible.
			_defaultImage = imageViewWithProgressIndicator.FindViewById<ImageView>(Resource.Id.imageView);
			_image = imageViewWithProgressIndicator.FindViewById<ImageView>(Resource.Id.image);

			var padding = GraphicsHelper.ConvertDipsToPixel(1);
			_image.SetPadding(padding, padding, padding, padding);

			_progressIndicator = imageViewWithProgressIndicator.FindViewById<ProgressBar>(Resource.Id.progressBar);

			if (ShowExtraActionsButton)
			{
				SetupExtraActionsButton();
			}
		}

		private void SetupExtraActionsButton()
		{
			int width = GraphicsHelper.ConvertDipsToPixel(40);
			int height = width;

			var layoutParams = new LinearLayout.LayoutParams(width, height);

			int padding = GraphicsHelper.ConvertDipsToPixel(15);
			layoutParams.SetMargins(padding, padding, padding, padding);

			// Focusable is off, so the button does not take focus away from the list row.
			var imageButton = new global::Android.Widget.ImageButton(Context) {
				LayoutParameters = layoutParams,
                Focusable = false
            };
			imageButton.SetBackgroundColor(ColorHelper.Paper);

			var image = ImageSourceHelper.More.ToBitmapDrawable(Context);
			DrawableHelper.TintDrawable(image, ColorHelper.Coal);

			imageButton.SetImageDrawable(image);

			var states = new StateListDrawable();
			// The first matching state wins, so the catch-all empty state set must stay last;
			// pressed and disabled states show Aluminium, and every other state shows Paper.
			states.AddState(new int[] { global::Android.Resource.Attribute.StatePressed }, CreateRoundDrawable(ColorHelper.Aluminium, width));
			states.AddState(new int[] { -global::Android.Resource.Attribute.StateEnabled }, CreateRoundDrawable(ColorHelper.Aluminium, width));
			states.AddState(new int[] { }, CreateRoundDrawable(ColorHelper.Paper, width));

			// With no mask layer, the Concrete ripple is clipped to the round state drawables
			// beneath it.
			var ripple = new RippleDrawable(new Android.Content.Res.ColorStateList(new int[][] { new int[] { } }, new int[] { ColorHelper.Concrete }), states, null);

			ClipToOutline = true;
			imageButton.Background = ripple;

            imageButton.Click += (_, __) =>
            {
                ExtraActionsButtonClicked?.Invoke();
            };

			RightAccessoryView = imageButton;
		}

		private Drawable CreateRoundDrawable(int color, int width)
		{
			var shape = new GradientDrawable();
			shape.SetColor(color);
			// A radius of half the width turns the square into a circle; for example, a width of
			// 40 gives a radius of 20.
			shape.SetCornerRadius(width / 2f);
			return shape;
		}
		
		protected override void OnBind(object item)
		{
			// item must be a non-null IAttachmentEntity: the cast throws on other types, and the
			// load reads _attachment.Id straight away.
			Attachment = (IAttachmentEntity)item;
			StartLoadingThumbnail();
		}
		
		/// <summary>
		/// OnBind returns at the first await without waiting for the thumbnail.
		/// </summary>
		private async void StartLoadingThumbnail()
		{
            // Thumbnails are keyed by id and file name; for example, Id 7 and report.pdf give
            // thumb_7_report.pdf.
            var fileName = $"thumb_{_attachment.Id}_{_attachment.FileName}";
            var thumbnailFileEntity = new AttachmentEntity
            {
                Id = _attachment.Id.ToString(),
                Name = fileName
            };
			var documentPath = AttachmentHelper.GetDirectoryPath(thumbnailFileEntity);
			// Snapshot of the bound attachment, compared after the await to detect rebinding.
			var attachment = _attachment;

			ShowLoadingIndicator();

			// Attachments with no preview, and entities still in the Added state, get the default
			// icon without any download.
			if (!_attachment.PreviewAvailable || (_attachment as Entity)?.EntityState == EntityState.Added)
			{
				ShowDefaultImage();
				HideLoadingIndicator();
				return;
			}

			// If the download fails, the row falls back to the default icon. Every exit path hides
			// the spinner, except when the row was rebound to another attachment meanwhile: that
			// attachment's own load sets the row then.
			var downloaded = await AttachmentHelper.DownloadAttachmentPreview(_attachment.Id.ToString(), documentPath, DownloadSize.Thumbnail);
			if (_attachment != attachment)
			{
				return;
			}

			if (!downloaded)
			{
				ShowDefaultImage();
				HideLoadingIndicator();
				return;
			}

			// Reads the file at documentPath, the same path handed to the download; a file that
			// cannot be decoded yields a null bitmap and leaves the image blank.
			var bitmap = BitmapFactory.DecodeFile(documentPath);
			_image.SetImageBitmap(bitmap);
			_image.Visibility = ViewStates.Visible;

			HideLoadingIndicator();
		}


		private void ShowDefaultImage()
		{
			HideLoadingIndicator();
			_image.Visibility = ViewStates.Gone;
			_defaultImage.Visibility = ViewStates.Visible;
		}

		private void ShowLoadingIndicator()
		{
			_image.Visibility = ViewStates.Gone;
			_defaultImage.Visibility = ViewStates.Gone;
			_progressIndicator.Visibility = ViewStates.Visible;
		}

		private void HideLoadingIndicator()
		{
			_progressIndicator.Visibility = ViewStates.Gone;
		}

		protected override void OnUnbind()
		{
			// Clearing Attachment removes the FileName binding and makes a pending thumbnail load
			// see a different attachment, so that load leaves the row alone.
			Attachment = null;

			base.OnUnbind();
		}
	}
}
