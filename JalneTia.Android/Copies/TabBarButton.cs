/*
 * A radio button styled as a tab. It hides the standard radio circle and shows its image above the
 * text. The image and text share one tint when unchecked and another when checked. Setting Image,
 * TintColor or CheckedTintColor rebuilds the state-based image drawable, and the two color setters
 * also rebuild the text color list. Checking and unchecking then switch colors through Android's
 * checked state, with no further code.
 */
using Android.Content;
using JalneTia;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class TabBarButton : RadioButton
    {
        private Drawable _image;
        private Color _tintColor;
        private Color _checkedTintColor;

        /// <summary>
        /// TabBar compares this with Equals against its selected value to decide which button is
        /// checked.
        /// </summary>
        public object Value { get; set; }

        public Drawable Image
        {
            get { return _image; }
            set
            {
                _image = value;
                UpdateImage();
            }
        }

        public Color TintColor
        {
            get { return _tintColor; }
            set
            {
                _tintColor = value;
                UpdateImage();
                UpdateTextColors();
            }
        }

        public Color CheckedTintColor
        {
            get { return _checkedTintColor; }
            set
            {
                _checkedTintColor = value;
                UpdateImage();
                UpdateTextColors();
            }
        }

        public TabBarButton(Context context) : base(context)
        {
            Initialize();
        }

        public TabBarButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected TabBarButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) 
        {
            Initialize();
        }

        public TabBarButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The default tints are only stored here. Nothing is drawn with them until Image or
            // one of the tint setters runs UpdateImage or UpdateTextColors.
            _tintColor = ColorHelper.DuctTape;
            _checkedTintColor = ColorHelper.Blueprint;
            SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.tab_bar_button_text_size));
            SetBackgroundColor(Color.Transparent);
            Gravity = GravityFlags.Center;
            this.ClearAnimation();
        }

        private void UpdateImage()
        {
            var drawable = new TintedStateListDrawable();
            if (_image != null)
            {
                // A negated state attribute matches when the button is not checked. So the first
                // entry uses the normal tint and the second uses the checked tint, both on the
                // same image.
                drawable.AddState(new int[] { -global::Android.Resource.Attribute.StateChecked }, _image, _tintColor);
                drawable.AddState(new int[] { global::Android.Resource.Attribute.StateChecked }, _image, _checkedTintColor);
            }
            // The drawable goes in the top slot so the icon sits above the title. It is set even
            // when there is no image, which leaves only the text.
            SetCompoundDrawablesWithIntrinsicBounds(null, drawable, null, null);

            // Remove button image
            SetButtonDrawable(new StateListDrawable());

            CompoundDrawablePadding = Context.DipsToPixels(2);
        }

        private void UpdateTextColors()
        {
            // Rows here line up with the colors below by index: row 0 (unchecked) gets the normal
            // tint, and row 1 (checked) gets the checked tint.
            int[][] states = new int[][] {
                new int[] { -global::Android.Resource.Attribute.StateChecked }, // not checked
                new int[] { global::Android.Resource.Attribute.StateChecked }  // checked
            };

            int[] colors = new int[] {
                _tintColor.ToArgb(),
                _checkedTintColor.ToArgb()
            };

            ColorStateList list = new ColorStateList(states, colors);
            SetTextColor(list);
        }
    }
}
