/*
 * A list item with optional left and right accessory slots, each held in a ContentHolder. Each
 * side can be set at three levels. An accessory type is mapped to a drawable, a drawable is
 * wrapped in a new ImageView, and a view is placed into the holder. Null at the view level empties
 * the holder and hides it. Both sides follow the same code path.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class ListAccessoryView : ListItemView
    {
        private Drawable _leftAccessoryImage;
        private Drawable _rightAccessoryImage;
        private ListItemAccessoryType _leftItemAccessoryType;
        private ListItemAccessoryType _rightItemAccessoryType;

        /// <summary>
        /// This class never assigns the holders, and the accessors below use them without a null
        /// check, so they must be set before any accessory is assigned.
        /// </summary>
        protected ContentHolder LeftAccessoryViewHolder { get; set; }
        protected ContentHolder RightAccessoryViewHolder { get; set; }

        public View LeftAccessoryView
        {
            get
            {
                // Returns the holder's first child view, or null when the holder is empty.
                return LeftAccessoryViewHolder.GetChildViews().FirstOrDefault();
            }
            set
            {
                // Gone rather than Invisible, so an empty slot takes no layout space.
                if (value == null)
                {
                    LeftAccessoryViewHolder.ClearContentView();
                    LeftAccessoryViewHolder.Visibility = ViewStates.Gone;
                    return;
                }
                LeftAccessoryViewHolder.SetContentView(value);
                LeftAccessoryViewHolder.Visibility = ViewStates.Visible;
            }
        }

        public View RightAccessoryView
        {
            get
            {
                return RightAccessoryViewHolder.GetChildViews().FirstOrDefault();
            }
            set
            {
                if (value == null)
                {
                    RightAccessoryViewHolder.ClearContentView();
                    RightAccessoryViewHolder.Visibility = ViewStates.Gone;
                    return;
                }
                RightAccessoryViewHolder.SetContentView(value);
                RightAccessoryViewHolder.Visibility = ViewStates.Visible;
            }
        }

        public virtual Drawable LeftAccessoryImage
        {
            get
            {
                return _leftAccessoryImage;
            }
            set
            {
                // Reference comparison: assigning the same drawable again does not build another
                // ImageView.
                if (_leftAccessoryImage == value)
                {
                    return;
                }
                _leftAccessoryImage = value;
                if (value != null)
                {
                    // Each different drawable gets a new ImageView, which replaces the holder's
                    // previous content.
                    LeftAccessoryView = CreateAccessoryImageView(value);
                }
                else {
                    LeftAccessoryView = null;
                }
                RaisePropertyChanged("LeftAccessoryImage");
            }
        }

        public virtual Drawable RightAccessoryImage
        {
            get
            {
                return _rightAccessoryImage;
            }
            set
            {
                if (_rightAccessoryImage == value)
                {
                    return;
                }
                _rightAccessoryImage = value;
                if (value != null)
                {
                    RightAccessoryView = CreateAccessoryImageView(value);
                }
                else {
                    RightAccessoryView = null;
                }
                RaisePropertyChanged("RightAccessoryImage");
            }
        }

        public virtual ListItemAccessoryType LeftItemAccessoryType
        {
            get
            {
                return _leftItemAccessoryType;
            }
            set
            {
                // There is no equality check here, so the notification is raised on every
                // assignment. LeftAccessoryImage only rebuilds its view when the helper returns a
                // different drawable instance.
                _leftItemAccessoryType = value;
                LeftAccessoryImage = ListItemAccessoryTypeHelper.GetImageForItemAccessoryType(Context, value);
                RaisePropertyChanged("LeftItemAccessoryType");
            }
        }

        public virtual ListItemAccessoryType RightItemAccessoryType
        {
            get
            {
                return _rightItemAccessoryType;
            }
            set
            {
                _rightItemAccessoryType = value;
                // Works the same way as the left side: the type is always stored and notified, and
                // the image setter decides whether to rebuild.
                RightAccessoryImage = ListItemAccessoryTypeHelper.GetImageForItemAccessoryType(Context, value);
                RaisePropertyChanged("RightItemAccessoryType");
            }
        }

        public ListAccessoryView(Context context) : base(context)
        {
            Initialize();
        }

        public ListAccessoryView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListAccessoryView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListAccessoryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        private ImageView CreateAccessoryImageView(Drawable image)
        {
            var imageView = new ImageView(Context)
            {
                Image = image,
            };
            // CenterInside scales the image down to fit the view without cropping and never
            // enlarges it.
            imageView.SetScaleType(ImageView.ScaleType.CenterInside);
            return imageView;
        }
    }
}
