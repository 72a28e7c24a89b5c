/*
 * A check box restyled as a toggleable chip. A rounded background drawable reads the chip's
 * checked state and colors on every draw, the text shows a tick when checked, and the width is set
 * during layout from the text measured with the tick. Colors start at defaults in Initialize but
 * reach the text only when InactiveColor or ActiveColor is assigned. The background keeps a
 * reference to its owning chip, so the two share the Checked, ActiveColor and InactiveColor state.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
    public class OptionChipButton : CheckBox
    {
        /// <summary>
        /// The owner uses this as an opaque payload; OptionChipsBar compares its trimmed ToString()
        /// against selection values.
        /// </summary>
        public object Value { get; set; }

        private string _titleText;
        /// <summary>
        /// Stores the bare title apart from Text, because Text later gains a tick suffix that must
        /// not build up.
        /// </summary>
        public string TitleText
        {
            get { return _titleText; }
            set
            {
                this._titleText = value;
                this.Text = this._titleText;
            }
        }

        /// <summary>
        /// Rewrites Text from the stored title on every assignment. Checked gives the title, a
        /// space and the tick. Unchecked gives the title followed by a single trailing space, so
        /// the tick never accumulates.
        /// </summary>
        public override bool Checked
        {
            get { return base.Checked; }
            set
            {
                base.Checked = value;

                string tickString = string.Empty;
                if (Checked)
                {
                    tickString = AppStrings.TickSymbol;
                }

                string titleText = _titleText;
                Text = titleText + " " + tickString;
            }
        }

        Color _inactiveColor;
        public Color InactiveColor
        {
            get { return _inactiveColor; }
            set
            {
                _inactiveColor = value;
                UpdateColors();
            }
        }

        Color _activeColor;
        public Color ActiveColor
        {
            get { return _activeColor; }
            set
            {
                _activeColor = value;
                UpdateColors();
            }
        }

        public OptionChipButton(Context context) : base(context) 
        {
            Initialize();
        }

        public OptionChipButton(Context context, IAttributeSet attrs) : base(context, attrs) 
        {
            Initialize();
        }

        protected OptionChipButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public OptionChipButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Sets the color fields directly and bypasses the property setters, so no text
        /// ColorStateList exists until a color property is assigned.
        /// </summary>
        void Initialize()
        {
            _inactiveColor = ColorHelper.Aluminium;
            _activeColor = ColorHelper.DuctTape;
            
            this.SetTextSize(ComplexUnitType.Px, this.Resources.GetDimensionPixelSize(Resource.Dimension.fontSmaller));
            this.Gravity = GravityFlags.Center;
            this.SetMaxLines(1);

            // The custom background replaces the default one, and the empty StateListDrawable
            // removes the check box mark so only the text and background show.
            this.Background = new RadioChipButtonBackground(this);
            this.SetButtonDrawable(new StateListDrawable());

            int padding = this.Resources.GetDimensionPixelSize(Resource.Dimension.statusBarTextWidth);
            this.SetPadding(padding, padding, padding, padding);

            this.SetHighlightColor(Color.Transparent);
        }

        void UpdateColors()
        {
            UpdateTextColors();
        }

        /// <summary>
        /// Unchecked text takes the active color and checked text takes the inactive color, which
        /// is the reverse of the background fill, so the text contrasts with the fill in both
        /// states. The two arrays must keep the same length and order, and a negated attribute
        /// means the state is absent.
        /// </summary>
        void UpdateTextColors()
        {
            int[][] colorState = new int[][]{
                new int[]{ -Android.Resource.Attribute.StateChecked},
                new int[]{ Android.Resource.Attribute.StateChecked}
            };

            int[] colors = new int[] { _activeColor.ToArgb(), _inactiveColor.ToArgb() };

            ColorStateList colorStateList = new ColorStateList(colorState, colors);

            this.SetTextColor(colorStateList);
        }

        /// <summary>
        /// The width is recomputed on every layout pass from the actual height.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            var currentHeight = bottom - top;
            UpdateButtonWidth(currentHeight);
        }

        void UpdateButtonWidth(int currentHeight)
        {
            // These are fixed raw pixels, not density-scaled: a measured text width of 100 gives
            // 100 + 16 * 2 = 132.
            int paddingInPixels = 16;
            int requiredContainerWidth = GetButtonMaximumWidth(currentHeight) + (paddingInPixels * 2);
            this.SetWidth(requiredContainerWidth);
        }

        /// <summary>
        /// Always includes the tick, so the reserved width is the same whether the chip is checked
        /// or not, and toggling does not resize it.
        /// </summary>
        string GetFullTitleText()
        {
            return _titleText + " " + AppStrings.TickSymbol;
        }

        /// <summary>
        /// Measures a throwaway TextView that holds the full title at exactly the given height and
        /// returns its measured width; the chip's own Text is not used.
        /// </summary>
        int GetButtonMaximumWidth(int height)
        {
            string fontText = GetFullTitleText();
            TextView textView = ConstructTempTextView(fontText);
            int heightMeasureSpec = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly);
            textView.Measure(ViewGroup.LayoutParams.WrapContent, heightMeasureSpec);
            return textView.MeasuredWidth;
        }

        /// <summary>
        /// Copies only the text size, in pixels, so the measured width ignores this chip's padding
        /// and other styling.
        /// </summary>
        TextView ConstructTempTextView(string title)
        {
            TextView textView = new TextView(this.Context)
            {
                Text = title
            };
            textView.SetTextSize(ComplexUnitType.Px, this.TextSize);
            return textView;
        }

    }

    /// <summary>
    /// Draws a rounded rectangle, filled with ActiveColor when the owner is checked and
    /// InactiveColor otherwise, then outlined in ActiveColor. It reads the owner at draw time, so
    /// state changes show on the next redraw.
    /// </summary>
    public class RadioChipButtonBackground : Drawable
    {
        private OptionChipButton _chipButton;

        public RadioChipButtonBackground(OptionChipButton owner)
        {
            _chipButton = owner;
        }

        public override void Draw(Canvas canvas)
        {

            var fillColor = _chipButton.Checked
                ? _chipButton.ActiveColor
                : _chipButton.InactiveColor;
            var strokeColor = _chipButton.ActiveColor;
            // The corner radius is five times DipsToPixels(1).
            var onePt = _chipButton.Context.DipsToPixels(1);
            var cornerRadius = onePt * 5;

            // Inset by one pixel on every side so the one-pixel stroke stays inside Bounds.
            var rectf = new RectF(1, 1, Bounds.Width() - 1, Bounds.Height() - 1);
            var path = new Path();
            var topLeft = new PointF();
            var topRight = new PointF();
            var bottomRight = new PointF();
            var bottomLeft = new PointF();

            topLeft.X = cornerRadius;
            topLeft.Y = cornerRadius;
            topRight.X = cornerRadius;
            topRight.Y = cornerRadius;
            bottomLeft.X = cornerRadius;
            bottomLeft.Y = cornerRadius;
            bottomRight.X = cornerRadius;
            bottomRight.Y = cornerRadius;

            // The radii array holds x,y pairs for the four corners; all eight entries use the same
            // radius, so every corner is rounded evenly.
            path.AddRoundRect(rectf,
                              new float[] { topLeft.X, topLeft.X, topRight.X, topRight.X, bottomRight.X, bottomRight.X, bottomLeft.X, bottomLeft.X },
                              Path.Direction.Cw);

            // One Paint draws the same path twice, fill first and then stroke, so the outline sits
            // on top.
            var paint = new Paint();
            paint.AntiAlias = true;
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = fillColor;
            canvas.DrawPath(path, paint);

            paint.SetStyle(Paint.Style.Stroke);
            paint.Color = strokeColor;
            paint.StrokeWidth = 1;
            canvas.DrawPath(path, paint);
        }

        public override void SetAlpha(int alpha) { }
        public override void SetColorFilter(ColorFilter colorFilter) { }
        public override int Opacity { get { return 1; } }
    }
}
