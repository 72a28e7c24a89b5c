/*
 * Feeds a RecyclerView of attachment thumbnails from the parent slider's Attachments collection.
 * OnCreateViewHolder inflates each padded item view and hands it the parent's ShowItem action.
 * OnBindViewHolder attaches an attachment and marks the holder selected when its position equals
 * SelectedPosition. Binding starts an asynchronous preview download into a local file named after
 * the attachment, then decodes that file into the image. It falls back to a default image when no
 * preview exists or the download fails, and tapping a row passes the holder's current attachment
 * to ShowItem.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace JalneTia
{
    public class ThumbnailAdapter : RecyclerView.Adapter
    {
        private ListThumbnailSliderView _parent;

        /// <summary>
        /// The adapter position of the selected thumbnail; after changing it, rebind the items so the
        /// old and new borders update.
        /// </summary>
        public int SelectedPosition { get; set; }

        /// <summary>
        /// A null Attachments collection yields zero items instead of an exception.
        /// </summary>
        public override int ItemCount => _parent.Attachments?.Count() ?? 0;

        public ThumbnailAdapter(ListThumbnailSliderView parent)
        {
            _parent = parent;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast holds because OnCreateViewHolder only ever creates ThumbnailViewHolder.
            var vh = (ThumbnailAdapter.ThumbnailViewHolder)holder;
            vh.Bind((IAttachmentEntity)_parent.Attachments.ItemAtIndex(position));
            // Set after Bind, whose SetBorder still uses the old flag; the setter redraws the
            // border only if the flag changes. With SelectedPosition 2, only the holder bound at
            // position 2 gets the focused background.
            vh.Selected = SelectedPosition == position;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var layoutInflater = (LayoutInflater)_parent.Context.GetSystemService(Android.Content.Context.LayoutInflaterService);

            //somehow the layout was not inflated with a ContentView, so we have to do it programmatically
            var itemView = (Android.Widget.FrameLayout)layoutInflater.Inflate(Resource.Layout.Widget_Thumbnail, null);
            // Ten dips, converted to pixels, applied to every side of the item.
            int padding = GraphicsHelper.ConvertDipsToPixel(10);
            itemView.SetPadding(padding, padding, padding, padding);

            var vh = new ThumbnailViewHolder(itemView);
            // The delegate is copied when the holder is created, so later changes to the parent's
            // ShowItem do not reach existing holders.
            vh.ShowItem = _parent.ShowItem;

            return vh;
        }

        public class ThumbnailViewHolder : RecyclerView.ViewHolder
        {
            private IAttachmentEntity _attachment;
            private Android.Widget.ImageView _defaultImage;
            private Android.Widget.ImageView _image;
            private Android.Widget.ProgressBar _progressIndicator;
            private AndroidX.CardView.Widget.CardView _cardContainer;
            private bool _selected;

            public ThumbnailViewHolder(View itemView) : base(itemView)
            {
                // Reads _attachment at tap time, so a recycled holder reports the attachment it
                // currently shows.
                itemView.Click += (sender, args) => this.ShowItem?.Invoke(this._attachment);

                _cardContainer = itemView.FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.cardContainer);
                _defaultImage = itemView.FindViewById<Android.Widget.ImageView>(Resource.Id.defaultImage);
                _image = itemView.FindViewById<Android.Widget.ImageView>(Resource.Id.image);
                // A three-dip inset around the thumbnail image, converted to pixels.
                int padding = GraphicsHelper.ConvertDipsToPixel(3);
                _image.SetPadding(padding, padding, padding, padding);
                _progressIndicator = itemView.FindViewById<Android.Widget.ProgressBar>(Resource.Id.progressIndicator);
            }

            public Action<IAttachmentEntity> ShowItem { get; set; }

            public bool Selected
            {
                get => _selected;
                set
                {
                    if (_selected == value)
                    {
                        return;
                    }

                    _selected = value;
                    SetBorder();
                }
            }

            private void SetBorder()
            {
                _cardContainer.SetBackgroundResource(_selected ? Resource.Drawable.card_background_focused : Resource.Drawable.card_background_non_focused);
            }

            /// <summary>
            /// async void because the download runs after binding; the holder may be rebound before
            /// it ends, so a result that no longer matches _attachment is dropped.
            /// </summary>
            public async void Bind(IAttachmentEntity noteAttachment)
            {
                _attachment = noteAttachment;
                SetBorder();

                // Local path for the thumbnail, keyed by id and file name: id 7 with file a.jpg
                // gives the name thumb_7_a.jpg.
                var documentPath = AttachmentHelper.GetDirectoryPath(new AttachmentEntity()
                {
                    Id = _attachment.Id.ToString(),
                    Name = $"thumb_{_attachment.Id}_{_attachment.FileName}"
                }, false);

                // Hides both images first so content from a previous binding does not show while
                // loading.
                ShowLoadingIndicator();

                // No preview, or an entity still in the Added state, skips the download;
                // attachments that are not Entity objects pass the state check.
                if (!_attachment.PreviewAvailable || ((_attachment as Entity)?.EntityState == EntityState.Added))
                {
                    ShowDefaultImage();
                    HideLoadingIndicator();
                    return;
                }

                var downloaded = await AttachmentHelper.DownloadAttachmentPreview(_attachment.Id.ToString(), documentPath, DownloadSize.Thumbnail);
                if (_attachment != noteAttachment)
                {
                    return;
                }

                // A failed download falls back to the default image.
                if (!downloaded)
                {
                    ShowDefaultImage();
                    HideLoadingIndicator();
                    return;
                }

                // Decodes the downloaded file from local storage; the default image is already
                // hidden by ShowLoadingIndicator.
                var bitmap = Android.Graphics.BitmapFactory.DecodeFile(Mellatra.Core.Application.Files.FileHelper.GetLocalStorageFileName(documentPath));
                _image.SetImageBitmap(bitmap);
                _image.Visibility = Android.Views.ViewStates.Visible;

                HideLoadingIndicator();
            }

            private void ShowDefaultImage()
            {
                // Also hides the spinner, so callers end with only the default image visible.
                HideLoadingIndicator();
                _image.Visibility = Android.Views.ViewStates.Gone;
                _defaultImage.Visibility = Android.Views.ViewStates.Visible;
            }

            private void ShowLoadingIndicator()
            {
                _image.Visibility = Android.Views.ViewStates.Gone;
                _defaultImage.Visibility = Android.Views.ViewStates.Gone;
                _progressIndicator.Visibility = Android.Views.ViewStates.Visible;
            }

            private void HideLoadingIndicator()
            {
                _progressIndicator.Visibility = Android.Views.ViewStates.Gone;
            }
        }
    }
}
