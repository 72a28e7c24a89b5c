/*
 * Shows attachment thumbnails in a horizontal RecyclerView and tracks which one is selected.
 * Initialise gives the view a generated id, inflates the layout, and sets up a ThumbnailAdapter
 * built with this view. Assigning Attachments triggers a full adapter refresh. SelectItem scrolls
 * to an attachment and redraws only the previously and newly selected rows.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using Xamarin.Forms.Internals;

namespace JalneTia
{
    public class ListThumbnailSliderView : ListItemView
    {
        private IEnumerable<Entity> _attachments;
        public Action<IAttachmentEntity> ShowItem;

        private RecyclerView _slider;
        private ThumbnailAdapter _adapter;

        public IEnumerable<Entity> Attachments
        {
            get
            {
                return _attachments;
            }
            set
            {
                if (_attachments == value)
                {
                    return;
                }
                _attachments = value;
                // A full refresh runs whenever a different collection object is assigned. The same
                // object with changed contents is skipped by the reference check.
                _adapter.NotifyDataSetChanged();
                RaisePropertyChanged();
            }
        }

        public ListThumbnailSliderView(Context context) : base (context)
        {
            Initialise();
        }

        public ListThumbnailSliderView(Context context, IAttributeSet attrs) : base (context, attrs)
        {
            Initialise();
        }

        protected ListThumbnailSliderView(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
            Initialise();
        }

        public ListThumbnailSliderView(Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {
            Initialise();
        }

        private void Initialise()
        {
            // GenerateViewId returns an id that does not clash with generated resource ids, so
            // several sliders can coexist in one hierarchy.
            this.Id = View.GenerateViewId();
            SetContentView(Resource.Layout.ListThumbnailSliderView);

            _slider = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.ThumbnailSlider);
            // The false argument keeps the normal item order rather than reversing it.
            _slider.SetLayoutManager(new LinearLayoutManager(this.Context, (int)Orientation.Horizontal, false));
            _adapter = new ThumbnailAdapter(this);
            _slider.SetAdapter(_adapter);
        }

        public void SelectItem(IAttachmentEntity attachment)
        {
            // The attachment must be an Entity for the cast, and IndexOf finds its position in
            // Attachments. For example, with row 1 selected, selecting the item at index 4 scrolls
            // to 4, rebinds row 1, stores 4 as selected and rebinds row 4.
            _slider.ScrollToPosition(_attachments.IndexOf((Entity)attachment));
            var oldIndex = _adapter.SelectedPosition;
            _adapter.NotifyItemChanged(oldIndex);
            _adapter.SelectedPosition = _attachments.IndexOf((Entity)attachment);
            _adapter.NotifyItemChanged(_attachments.IndexOf((Entity)attachment));
        }
    }
}
