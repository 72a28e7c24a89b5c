/*
 * Fills one of two fixed outlines that mirror each other in x, stretched to a frame placed just
 * above the entity. GetCalculatedFrame runs from the base constructor. It sizes the frame from
 * _arrowSize times Scale, centres it on the entity and adds Offset. On each paint, the chosen
 * outline is rebuilt, scaled so its largest x and y match the view frame, and filled with the
 * single colour passed to the constructor. No text or other paints are drawn.
 */
using System.Drawing;
using SizeF = System.Drawing.SizeF;
using System.Linq;
using SkiaSharp;

namespace EasyCoachMark
{
    /// <summary>
    /// Coach mark to be shown above specific entity
    /// </summary>
    public class ECArrowCoachMark : ECCoachMark
    {
        private bool _flipped;
        /// <summary>
        /// Field initialisers run before the base constructor. This value is therefore ready when
        /// the base constructor calls GetCalculatedFrame.
        /// </summary>
        private SizeF _arrowSize = new SizeF(70f,60f);
        private SKMatrix _flipHorizontallyMatrix = new SKMatrix() { Values = new float[] { 
          -1, 0, 0, 
           1, 0, 0,
           0, 0, 0 } };

        /// <summary>
        /// The base constructor is called without paints, so it gets null. This constructor then
        /// replaces them with a set that has only FillPaint, the only paint used here. _flipped is
        /// assigned after the base constructor has already computed the frame.
        /// </summary>
        public ECArrowCoachMark(IECCanvasFactory canvasFactory, ECContext context, SKColor paintColor, bool flipped = false) : base(canvasFactory, context)
        {
            _flipped = flipped;
            CoachMarkPaints = new ECPaints();
            CoachMarkPaints.FillPaint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = paintColor,
                IsAntialias = true
            };
        }

        protected override void PaintCoachMarkSurface(object sender, ECSKCanvasWrapper e)
        {
            var imageInfo = e.Info;
            var surface = e.Surface;
            var canvas = surface.Canvas;

            var scale = (float)imageInfo.Width / (float)CoachMarkView.Frame.Width;
            canvas.Scale(scale);
            var width = (float)CoachMarkView.Frame.Width;
            var height = (float)CoachMarkView.Frame.Height;
            // The Src blend mode replaces the pixels with transparency instead of blending into
            // them, so anything drawn before is erased.
            canvas.DrawColor(SKColors.Transparent, SKBlendMode.Src);
            canvas.DrawPath(GetArrowPath(), CoachMarkPaints.FillPaint);
        }

        private SKPath GetArrowPath()
        {
            // A new path is built on every paint. ScaleToFit changes it in place, so scaling never
            // builds up across repaints.
            var path = _flipped ? GetRightPointingArrowPath() : GetLeftPointingArrowPath();
            return ScaleToFit(path);
        }

        /// <summary>
        /// A hard-coded outline in roughly a 70 by 60 unit box, matching _arrowSize. The points are
        /// used as given and only ever scaled.
        /// </summary>
        private SKPath GetLeftPointingArrowPath()
        {
            var skPath = new SKPath();
            skPath.FillType = SKPathFillType.Winding;
            skPath.MoveTo(64.93f, 0.29f);
            skPath.CubicTo(40.5f, 12.9f, 23.83f, 25.96f, 14.93f, 39.47f);
            skPath.CubicTo(14.93f, 39.47f, 16.85f, 29.2f, 19.58f, 25.94f);
            skPath.CubicTo(19.82f, 25.53f, 18.98f, 24.54f, 18.63f, 24.29f);
            skPath.CubicTo(17.85f, 23.73f, 16.94f, 23.07f, 14.07f, 21.76f);
            skPath.CubicTo(13.71f, 21.59f, 12.8f, 21.47f, 12.56f, 21.88f);
            skPath.CubicTo(7.39f, 30.83f, 3.11f, 40.92f, -0.3f, 52.13f);
            skPath.LineTo(8.06f, 59.69f);
            skPath.CubicTo(21.29f, 48.15f, 35.28f, 42.58f, 50.05f, 42.97f);
            skPath.CubicTo(51.25f, 43.22f, 51.56f, 42.35f, 51.4f, 42.02f);
            skPath.CubicTo(49.97f, 39.07f, 47.65f, 36.08f, 47.25f, 35.85f);
            skPath.CubicTo(46.85f, 35.62f, 45.68f, 35.73f, 44.26f, 35.65f);
            skPath.CubicTo(35.89f, 36.54f, 28.36f, 38.3f, 21.66f, 40.94f);
            skPath.CubicTo(38.46f, 23.76f, 54.37f, 13.08f, 69.39f, 8.91f);
            skPath.CubicTo(69.95f, 9.24f, 70.22f, 8.77f, 70.2f, 7.5f);
            skPath.CubicTo(69.47f, 4.59f, 68.41f, 2.19f, 67.04f, 0.3f);
            skPath.CubicTo(66.65f, -0.22f, 65.95f, -0.23f, 64.93f, 0.29f);
            skPath.Close();

            return skPath;
        }

        /// <summary>
        /// Each x here equals about 70.67 minus the x in the left-pointing outline, with the same y
        /// values.
        /// </summary>
        private SKPath GetRightPointingArrowPath()
        {
            var skPath = new SKPath();
            skPath.FillType = SKPathFillType.Winding;
            skPath.MoveTo(5.74f, 0.29f);
            skPath.CubicTo(30.17f, 12.9f, 46.83f, 25.96f, 55.73f, 39.47f);
            skPath.CubicTo(55.73f, 39.47f, 53.82f, 29.2f, 51.08f, 25.94f);
            skPath.CubicTo(50.85f, 25.53f, 51.69f, 24.54f, 52.04f, 24.29f);
            skPath.CubicTo(52.82f, 23.73f, 53.73f, 23.07f, 56.59f, 21.76f);
            skPath.CubicTo(56.96f, 21.59f, 57.87f, 21.47f, 58.11f, 21.88f);
            skPath.CubicTo(63.28f, 30.83f, 67.56f, 40.92f, 70.96f, 52.13f);
            skPath.LineTo(62.61f, 59.69f);
            skPath.CubicTo(49.38f, 48.15f, 35.38f, 42.58f, 20.62f, 42.97f);
            skPath.CubicTo(19.42f, 43.22f, 19.11f, 42.35f, 19.27f, 42.02f);
            skPath.CubicTo(20.7f, 39.07f, 23.02f, 36.08f, 23.42f, 35.85f);
            skPath.CubicTo(23.82f, 35.62f, 24.99f, 35.73f, 26.41f, 35.65f);
            skPath.CubicTo(34.78f, 36.54f, 42.31f, 38.3f, 49.01f, 40.94f);
            skPath.CubicTo(32.21f, 23.76f, 16.3f, 13.08f, 1.28f, 8.91f);
            skPath.CubicTo(0.72f, 9.24f, 0.44f, 8.77f, 0.47f, 7.5f);
            skPath.CubicTo(1.2f, 4.59f, 2.26f, 2.19f, 3.63f, 0.3f);
            skPath.CubicTo(4.02f, -0.22f, 4.72f, -0.23f, 5.74f, 0.29f);
            skPath.Close();

            return skPath;
        }

        /// <summary>
        /// The largest point coordinates map to the frame's width and height. With maxX 70.2 and a
        /// frame width of 140.4, scaleX is 2. The control points count toward the maximum.
        /// </summary>
        private SKPath ScaleToFit(SKPath pathToScale)
        {
            var maxX = pathToScale.Points.Max(p => p.X);
            var maxY = pathToScale.Points.Max(p => p.Y);
            var scaleX = CoachMarkView.Frame.Width / maxX;
            var scaleY = CoachMarkView.Frame.Height / maxY;

            pathToScale.Transform(SKMatrix.MakeScale(scaleX, scaleY));

            return pathToScale;
        }

        protected override RectangleF GetCalculatedFrame()
        {
            
            // The frame always uses _arrowSize times Scale and does not depend on the text.
            var frame = new RectangleF(EntityToAttachToFrame.X,
                EntityToAttachToFrame.Y,
                _arrowSize.Width * Scale,
                _arrowSize.Height * Scale);
            frame.X = GetCalculatedXCoordinate(frame) + Offset.X;
            // Moves the frame up so its bottom is 5*Scale below the entity's top, then shifts it
            // by Offset.Y. For Scale 2, entity Y 300 and zero offset: height 120, and Y = 300 -
            // (120 - 10) = 190.
            frame.Y = frame.Y - (frame.Height - 5f * Scale - Offset.Y);
            return frame;
        }
    }
}
