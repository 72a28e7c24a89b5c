/*
 * Supplies a RecyclerView with one card per attachment of the parent ListThumbnailSliderView, and
 * draws a selected border on the card whose position equals SelectedItemId. Each view holder loads
 * its thumbnail asynchronously. It first shows a progress bar, then either falls back to the
 * default image or downloads a preview file to a derived path and decodes it into the image view.
 * Tapping a card passes the bound attachment to the ShowItem action, which is copied from the
 * parent when the holder is created.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Android;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;

namespace JalneTia
{
    public class ThumbnailAdapter : RecyclerView.Adapter
    {
        private readonly ListThumbnailSliderView _parent;
        /// <summary>
        /// Holds a position, not an attachment id, because OnBindViewHolder compares it with the
        /// bound position. Setting it does not redraw any card, so the border changes only when a
        /// card is bound again.
        /// </summary>
        public int SelectedItemId { get; set; }

        /// <summary>
        /// Counts the parent's attachments on every call, and returns 0 while Attachments is null.
        /// </summary>
        public override int ItemCount => _parent.Attachments?.Count() ?? 0;

        public ThumbnailAdapter(ListThumbnailSliderView parent)
        {
            _parent = parent;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (ThumbnailViewHolder)holder;
            // Bind starts an async load and returns at its first await, so the selection below is
            // applied straight away.
            viewHolder.Bind((IAttachmentEntity)_parent.Attachments.ItemAtIndex(position));
            // Bind has already drawn the border with this holder's previous selection, and this
            // assignment redraws it only if the selection differs.
            viewHolder.Selected = SelectedItemId == position;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = (LayoutInflater)_parent.Context.GetSystemService("layout_inflater");
            // Inflated without a parent, so the 10-dip padding on each side is applied here in
            // code rather than by the layout's root.
            var itemRoot = inflater.Inflate(Resource.Layout.attachment_cell, null);
            var padding = GraphicsHelper.ConvertDipsToPixel(10);
            itemRoot.SetPadding(padding, padding, padding, padding);

            // The parent's ShowItem delegate is copied once, so reassigning it later on the parent
            // does not reach holders that already exist.
            return new ThumbnailViewHolder(itemRoot)
            {
                ShowItem = _parent.ShowItem
            };
        }

        public class ThumbnailViewHolder : RecyclerView.ViewHolder
        {
            private IAttachmentEntity _attachment;
            private ImageView _defaultImage;
            private ImageView _image;
            private ProgressBar _progressIndicator;
            private CardView _cardContainer;
            private bool _selected;

            public ThumbnailViewHolder(View itemView) : base(itemView)
            {
                // The handler reads _attachment when the tap happens, so it always reports
                // whatever attachment the holder was last bound to.
                itemView.Click += (sender, args) => { ShowItem?.Invoke(_attachment); };

                _cardContainer = itemView.FindViewById<CardView>(Resource.Id.card_container);
                _defaultImage = itemView.FindViewById<ImageView>(Resource.Id.default_image);
                _image = itemView.FindViewById<ImageView>(Resource.Id.image);
                var padding = GraphicsHelper.ConvertDipsToPixel(3);
                _image.SetPadding(padding, padding, padding, padding);
                _progressIndicator = itemView.FindViewById<ProgressBar>(Resource.Id.progress);
            }

            public Action<IAttachmentEntity> ShowItem { get; set; }

            public bool Selected
            {
                get { return _selected; }
                set
                {
                    // The equality guard skips a redundant background change when a rebind keeps
                    // the same selection.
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
                _cardContainer.SetBackgroundResource(_selected ? Resource.Drawable.card_border_selected : Resource.Drawable.card_border_unselected);
            }

            public async void Bind(IAttachmentEntity noteAttachment)
            {
                _attachment = noteAttachment;

                SetBorder();

                // The preview file name comes from the attachment, so Id 5 with FileName "a.png"
                // gives "thumb_5_a.png". That name feeds GetDirectoryPath, and the resulting path
                // is both the download target and the decode source below.
                var attachment = new AttachmentEntity { Id = _attachment.Id.ToString(), Name = $"thumb_{_attachment.Id}_{_attachment.FileName}" };
                var documentPath = AttachmentHelper.GetDirectoryPath(attachment);
                ShowLoadingIndicator();

                // Attachments without a preview, and entities still in the Local state, skip the
                // download and show the default image.
                if (!_attachment.PreviewAvailable || (_attachment as Entity)?.EntityState == EntityState.Local)
                {
                    ShowDefaultImage();
                    HideLoadingIndicator();
                    return;
                }

                var downloaded = await AttachmentHelper.DownloadAttachmentPreview(_attachment.Id.ToString(), documentPath);
                // Recycling can rebind this holder while the download is awaited, so a result for
                // an older attachment is dropped instead of overwriting the newer card.
                if (_attachment != noteAttachment)
                {
                    return;
                }

                if (!downloaded)
                {
                    ShowDefaultImage();
                    HideLoadingIndicator();
                    return;
                }

                var bitmap = global::Android.Graphics.BitmapFactory.DecodeFile(documentPath);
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
        }
    }
}
