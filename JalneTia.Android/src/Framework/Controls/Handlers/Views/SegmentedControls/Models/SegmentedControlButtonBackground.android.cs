using Android.Graphics;
using Android.Graphics.Drawables;
using System.Linq;

namespace JalneTia.Framework.Controls.Handlers.Views.SegmentedControls.Models
{
    /// <summary>
    /// Draws a filled, bordered segment. Only the outer corners of the first and last visible
    /// buttons are rounded.
    /// </summary>
    public class SegmentedControlButtonBackground : Drawable
    {
        private readonly SegmentedControlButton _segmentedControlButton;

        /// <summary>
        /// Width of the divider between the two butts.
        /// </summary>
        private readonly int _buttonBorderWidth;

        /// <summary>
        /// Radius of the corner.
        /// </summary>
        private readonly int _buttonCornerRadius;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="segmentedControlButton">Control we're styling.</param>
        /// <param name="buttonBorderWidth">Width of the divider between the two butts.</param>
        /// <param name="buttonCornerRadius">Radius of the corner.</param>
        public SegmentedControlButtonBackground(SegmentedControlButton segmentedControlButton, int buttonBorderWidth = 1, int buttonCornerRadius = 5)
        {
            _segmentedControlButton = segmentedControlButton;
            _buttonBorderWidth = buttonBorderWidth;
            _buttonCornerRadius = buttonCornerRadius;
        }

        /// <summary>
        /// Draw in its bounds (set via setBounds) respecting optional effects such as alpha (set via setAlpha) and color filter (set via setColorFilter).
        /// </summary>
        /// <param name="canvas">Canvas to draw onto.</param>
        public override void Draw(Canvas canvas)
        {
            if (_segmentedControlButton == null)
                return;

            var backgroundColor = _segmentedControlButton.Checked ? _segmentedControlButton.ActiveBackgroundColor : _segmentedControlButton.InactiveBackgroundColor;
            var borderColor = _segmentedControlButton.BorderColor;

            // Assumes the button sits inside a SegmentedControl. Only visible buttons count when
            // deciding first and last.
            var accessibleSegmentedButtons = _segmentedControlButton
                .FindParentOfType<SegmentedControl>().Buttons.Where(button => button.CanAccess).ToArray();

            // A single visible button is both first and last, so all four corners are rounded.
            var firstButton = accessibleSegmentedButtons.FirstOrDefault() == _segmentedControlButton;
            var lastButton = accessibleSegmentedButtons.LastOrDefault() == _segmentedControlButton;
            // ReSharper disable PossibleLossOfFraction
            var dividerWidth = _segmentedControlButton.Context.DipsToPixels(1) * _buttonBorderWidth;
            var cornerRadius = _segmentedControlButton.Context.DipsToPixels(1) * _buttonCornerRadius;
            // ReSharper restore PossibleLossOfFraction

            var rect = new RectF(1, 1, Bounds.Width() - 1, Bounds.Height() - 1);

            var path = new Android.Graphics.Path();

            var topLeftCorner = new PointF();
            var topRightCorner = new PointF();
            var bottomLeftCorner = new PointF();
            var bottomRightCorner = new PointF();

            // Corners left at zero stay square, which keeps the inner edges between buttons
            // straight.
            if (firstButton)
            {
                topLeftCorner.X = cornerRadius;
                topLeftCorner.Y = cornerRadius;

                bottomLeftCorner.X = cornerRadius;
                bottomLeftCorner.Y = cornerRadius;
            }

            if (lastButton)
            {
                topRightCorner.X = cornerRadius;
                topRightCorner.Y = cornerRadius;

                bottomRightCorner.X = cornerRadius;
                bottomRightCorner.Y = cornerRadius;
            }

            // Radii are x,y pairs in the order top-left, top-right, bottom-right, bottom-left.
            // Only X is passed because X always equals Y here.
            path.AddRoundRect(rect,
                new float[]
                {
                    topLeftCorner.X, topLeftCorner.X, topRightCorner.X, topRightCorner.X, bottomRightCorner.X,
                    bottomRightCorner.X, bottomLeftCorner.X, bottomLeftCorner.X
                },
                Android.Graphics.Path.Direction.Cw);

            // Fill first, then stroke, so the border sits on top of the background.
            var paint = new Paint();
            paint.AntiAlias = true;

            paint.SetStyle(Paint.Style.Fill);
            paint.Color = backgroundColor;

            canvas.DrawPath(path, paint);

            paint.SetStyle(Paint.Style.Stroke);
            paint.Color = borderColor;
            paint.StrokeWidth = dividerWidth;
            canvas.DrawPath(path, paint);

            // Draw horizontal divider in gap between 2 buttons.
            if (!firstButton)
            {
                // Anti alias on avoids a light border line being drawn between white background and button borders.
                paint.AntiAlias = false;
                paint.Color = backgroundColor;
                // Painting the left edge in the background colour hides the doubled border against
                // the previous button. It is shortened by half the divider at each end so the top
                // and bottom borders stay intact.
                canvas.DrawLine(rect.Left, rect.Top + dividerWidth / 2f, rect.Left, rect.Bottom - dividerWidth / 2f, paint);
            }
        }

        /// <summary>
        /// Report the opacity of this Drawable.
        /// </summary>
        public override int Opacity => 1;

        /// <summary>
        /// Specify an alpha value for the drawable.
        /// </summary>
        /// <param name="alpha"></param>
        public override void SetAlpha(int alpha) { }

        /// <summary>
        /// Specify an optional color filter for the drawable.
        /// </summary>
        /// <param name="cf"></param>
        public override void SetColorFilter(ColorFilter cf) { }
    }
}
