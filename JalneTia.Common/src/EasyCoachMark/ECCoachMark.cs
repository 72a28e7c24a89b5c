/*
 * Base for coach marks: a canvas view placed relative to an entity inside a context area, with
 * custom painting and tap forwarding. The constructor copies the ECContext values and then calls
 * Create. Create asks the subclass for a frame, gets a view of that size from the canvas factory
 * and subscribes to its paint and tap events. Sizes are stored unscaled and multiplied by the
 * factory's Scale when read. Shared helpers cover text wrapping, horizontal placement next to the
 * entity, tip position and drawing text. Dispose unsubscribes from the view before disposing it.
 */
using System;
using System.Drawing;
using SizeF = System.Drawing.SizeF;
using PointF = System.Drawing.PointF;
using System.Linq;
using SkiaSharp;
using JalneTia;

namespace EasyCoachMark
{
    /// <summary>
    /// Abstract class representing a coach mark to be displayed in a chosen place
    /// </summary>
    public abstract class ECCoachMark : IDisposable
    {
        /// <summary>
        /// Stored unscaled. The properties below return these values times Scale, and their setters
        /// store the value as given. Writing a scaled value back therefore scales it twice.
        /// </summary>
        private float _tipHeight = 6f;
        private SizeF _crossSize = new SizeF(10f, 10f);
        /// <summary>
        /// This field is static, so setting DefaultCoachMarkSize changes it for every instance and
        /// for EstimateSize.
        /// </summary>
        private static SizeF _defaultCoachMarkSize = new SizeF(185f, 30f);
        private PointF _offset = PointF.Empty;


        /// <summary>
        /// The factory must be assigned before this is read. The constructor assigns it before
        /// calling Create.
        /// </summary>
        protected float Scale => CanvasFactory.Scale;
        protected float TipHeight
        {
            get => _tipHeight * Scale;
            set => _tipHeight = value;
        }
        protected SizeF CrossSize
        {
            get => new SizeF(_crossSize.Width * Scale, _crossSize.Height * Scale);
            set
            {
                _crossSize = value;
            }
        }
        protected SizeF DefaultCoachMarkSize
        {
            get => new SizeF(_defaultCoachMarkSize.Width * Scale, _defaultCoachMarkSize.Height * Scale);
            set
            {
                _defaultCoachMarkSize = value;
            }
        }

        /// <summary>
        /// The context offset is stored unscaled and returned multiplied by Scale.
        /// </summary>
        public PointF Offset
        {
            get => new PointF(_offset.X * Scale, _offset.Y * Scale);
            protected set
            {
                _offset = value;
            }
        }

        protected IECCanvasFactory CanvasFactory { get; }
        public IECCanvas CoachMarkView { get; protected set; }
        public RectangleF EntityToAttachToFrame { get; protected set; }
        public RectangleF ContextFrame { get; protected set; }
        public RectangleF Frame { get; protected set; }
        public string Text { get; protected set; }
        public string Title { get; protected set; }
        public float HideAfter { get; protected set; }

        /// <summary>
        /// Filled by PrepareDrawableText, normally during GetCalculatedFrame, and read by DrawText
        /// at paint time.
        /// </summary>
        public DrawableLineOfText[] DrawableLinesOfText { get; set; }
        public DrawableLineOfText[] DrawableLinesOfTextForTitle { get; set; }

        public ECPaints CoachMarkPaints { get; set; }

        public bool Disabled { get; set; } = false;

        public event EventHandler Tapped;

        public UserCoachMarkNames TagName { get; set; }

        public ECCoachMark(IECCanvasFactory canvasFactory, ECContext context, ECPaints paints = null)
        {
            EntityToAttachToFrame = context.EntityToAttachFrame;
            ContextFrame = context.ContextFrame;
            Offset = context.Offset;
            Text = context.Text;
            Title = context.Title;
            // Paints and the factory are assigned before Create, because subclass frame
            // calculations read TextPaint and Scale. Create calls virtual GetCalculatedFrame
            // before subclass constructor bodies run.
            CoachMarkPaints = paints;
            CanvasFactory = canvasFactory;
            HideAfter = context.HideAfter;
            Create();
        }

        /// <summary>
        /// The frame must be known before the view is requested, because the factory sizes the view
        /// from it.
        /// </summary>
        protected void Create()
        {
            Frame = GetCalculatedFrame();
            CoachMarkView = CanvasFactory.GetECCanvas(Frame);
            CoachMarkView.PaintSurface += PaintCoachMarkSurface;
            CoachMarkView.Tapped += CoachMarkViewTapped;
        }

        /// <summary>
        /// Moves or resizes the view only. Wrapped text lines are not recalculated.
        /// </summary>
        public void SetFrame(RectangleF newFrame)
        {
            Frame = newFrame;
            CoachMarkView.Frame = newFrame;
        }

        /// <summary>
        /// Predicts the tooltip size without building one, using the shared default size, a text
        /// width of 70% and a first baseline at 35*scale. Unlike the frame calculations, the
        /// trailing 20 is not scaled and no tip height is added.
        /// </summary>
        public static SizeF EstimateSize(string text, SKPaint textPaint, float scale)
        {
            var frame = new SizeF(_defaultCoachMarkSize.Width * scale, _defaultCoachMarkSize.Height * scale);
            var drawableLinesOfText = EasyCoachMark.DrawableTextCalculations.SplitLines(text, textPaint, frame.Width * 0.7f, 15f * scale, 35f * scale, TextAlignment.Center);
            var heightNeededForText = drawableLinesOfText.Last().Coordinates.Y + 20;
            if (frame.Height <= heightNeededForText)
            {
                frame.Height = heightNeededForText;
            }

            return frame;
        }

        /// <summary>
        /// Gets the x coordinate of the coach mark frame based on the fram of entity to attach
        /// </summary>
        /// <param name="frame">frame for which to calculate the x coordinate</param>
        protected float GetCalculatedXCoordinate(RectangleF frame)
        {
            // RectangleF is a struct, so changing frame here affects only this copy. If the widths
            // are equal, the incoming X is returned unchanged.
            if (EntityToAttachToFrame.Width > frame.Width)
            {
                frame.X = (EntityToAttachToFrame.Width - frame.Width) / 2f + EntityToAttachToFrame.X;
            }
            else if (EntityToAttachToFrame.Width < frame.Width)
            {
                var widthDifference = (frame.Width - EntityToAttachToFrame.Width) / 2f;
                // Centres on the entity's midpoint, then keeps a 10*Scale margin inside the
                // context. For entity X 20, width 40 and frame width 185 at Scale 1: 20 + 20 -
                // 72.5 = -32.5, so X becomes 10.
                frame.X = EntityToAttachToFrame.X + EntityToAttachToFrame.Width / 2f - widthDifference;

                if (frame.X + frame.Width > ContextFrame.Width)
                {
                    frame.X = ContextFrame.Width - frame.Width - 10f * Scale;
                }
                else if (frame.X < 0)
                {
                    frame.X = 10f * Scale;
                }
            }

            return frame.X;
        }

        protected void PrepareDrawableText(float maxLineWidth, float xOffset, float yOffset, SKPaint paint)
        {
            DrawableLinesOfText = EasyCoachMark.DrawableTextCalculations.SplitLines(Text, paint, maxLineWidth, xOffset, yOffset, TextAlignment.Center);
        }
        protected void PrepareDrawableTextForTitle(float maxLineWidth, float xOffset, float yOffset, SKPaint paint)
        {
            DrawableLinesOfTextForTitle = EasyCoachMark.DrawableTextCalculations.SplitLines(Title, paint, maxLineWidth, xOffset, yOffset, TextAlignment.Center);
        }
        /// <summary>
        /// Title lines are drawn before body lines. Each y is used as the text baseline, and a null
        /// array is skipped.
        /// </summary>
        protected virtual void DrawText(SKCanvas canvas)
        {
            if (DrawableLinesOfTextForTitle != null)
            {
                foreach (var lineOfText in DrawableLinesOfTextForTitle)
                {
                    canvas.DrawText(lineOfText.Text, lineOfText.Coordinates.X, lineOfText.Coordinates.Y, CoachMarkPaints.TitlePaint);
                }
            }

            if (DrawableLinesOfText != null)
            {
                foreach (var lineOfText in DrawableLinesOfText)
                {
                    canvas.DrawText(lineOfText.Text, lineOfText.Coordinates.X, lineOfText.Coordinates.Y, CoachMarkPaints.TextPaint);
                }
            }

        }
        /// <summary>
        /// Returns the entity's horizontal midpoint as a fraction of the frame width. For entity
        /// midpoint 40, frame X 10 and width 185, this gives 30/185 ≈ 0.16. It can fall outside 0
        /// to 1.
        /// </summary>
        protected float GetTipMidPointPercentage()
        {
            var entityFrameMidPoint = EntityToAttachToFrame.X + EntityToAttachToFrame.Width / 2f;
            var distance = entityFrameMidPoint - Frame.X;
            var percentageOfWidth = distance / Frame.Width;
            return percentageOfWidth;
        }

        /// <summary>
        /// Raises Tapped with this coach mark as the sender instead of the view, and with null
        /// event arguments.
        /// </summary>
        private void CoachMarkViewTapped(object sender, EventArgs e)
        {
            Tapped?.Invoke(this, null);
        }

        /// <summary>
        /// Handlers are removed before the view is disposed, so this object no longer receives its
        /// events. Subscribers to Tapped are kept.
        /// </summary>
        public virtual void Dispose()
        {
            CoachMarkView.PaintSurface -= PaintCoachMarkSurface;
            CoachMarkView.Tapped -= CoachMarkViewTapped;
            CoachMarkView.Dispose();
        }

        /// <summary>
        /// Attached to the view's PaintSurface in Create. It receives the surface and pixel info to
        /// draw into.
        /// </summary>
        protected abstract void PaintCoachMarkSurface(object sender, ECSKCanvasWrapper e);
        /// <summary>
        /// Called once from the constructor through Create, before the view exists and before
        /// subclass constructor bodies run.
        /// </summary>
        protected abstract RectangleF GetCalculatedFrame();
    }
}
