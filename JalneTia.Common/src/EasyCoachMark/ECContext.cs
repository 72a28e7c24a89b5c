/*
 * The input values a coach mark copies at construction: placement frames, text, display duration
 * and a placement offset.
 */
using System.Drawing;
using PointF = System.Drawing.PointF;

namespace EasyCoachMark
{
    public class ECContext
    {
        public RectangleF EntityToAttachFrame { get; set; }

        public RectangleF ContextFrame { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public float HideAfter { get; set; }

        public PointF Offset { get; set; }
    }
}
