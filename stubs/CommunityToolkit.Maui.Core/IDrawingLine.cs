// Stand-in for CommunityToolkit.Maui.Core's drawing interfaces: a drawn stroke (IDrawingLine)
// and the view that collects strokes (IDrawingView).
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core
{
    public interface IDrawingLine
    {
        int Granularity { get; set; }
        Color LineColor { get; set; }
        float LineWidth { get; set; }
        ObservableCollection<PointF> Points { get; set; }
        bool ShouldSmoothPathWhenDrawn { get; set; }
    }

    public interface IDrawingView
    {
        ObservableCollection<IDrawingLine> Lines { get; }
        Color LineColor { get; }
        float LineWidth { get; }
        bool IsMultiLineModeEnabled { get; }
        bool ShouldClearOnFinish { get; }

        /// <summary>Called by the platform when the user lifts the finger at the end of a stroke.</summary>
        void OnDrawingLineCompleted(IDrawingLine lastDrawingLine);
    }
}
