// Stand-in for CommunityToolkit.Maui.Views.DrawingView and DrawingLine: the signature pad keeps
// the strokes handed to it and runs DrawingLineCompletedCommand after each one; nothing is drawn.
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui.Views
{
    public class DrawingLine : IDrawingLine
    {
        public int Granularity { get; set; } = 5;
        public Color LineColor { get; set; } = Colors.Black;
        public float LineWidth { get; set; } = 5;
        public ObservableCollection<PointF> Points { get; set; } = new();
        public bool ShouldSmoothPathWhenDrawn { get; set; }
    }

    public class DrawingLineCompletedEventArgs : EventArgs
    {
        public DrawingLineCompletedEventArgs(IDrawingLine lastDrawingLine) => LastDrawingLine = lastDrawingLine;

        public IDrawingLine LastDrawingLine { get; }
    }

    /// <summary>
    /// Nothing here reads touches, so Lines changes only through OnDrawingLineCompleted or its
    /// setter. The Toolkit control records strokes from the user's input.
    /// </summary>
    public class DrawingView : View, IDrawingView
    {
        public static readonly BindableProperty LinesProperty = BindableProperty.Create(nameof(Lines),
            typeof(ObservableCollection<IDrawingLine>), typeof(DrawingView), defaultValueCreator: _ => new ObservableCollection<IDrawingLine>());

        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(DrawingView), Colors.Black);

        public static readonly BindableProperty LineWidthProperty = BindableProperty.Create(nameof(LineWidth), typeof(float), typeof(DrawingView), 5f);

        public static readonly BindableProperty IsMultiLineModeEnabledProperty = BindableProperty.Create(nameof(IsMultiLineModeEnabled), typeof(bool), typeof(DrawingView), false);

        public static readonly BindableProperty ShouldClearOnFinishProperty = BindableProperty.Create(nameof(ShouldClearOnFinish), typeof(bool), typeof(DrawingView), false);

        public static readonly BindableProperty DrawingLineCompletedCommandProperty = BindableProperty.Create(nameof(DrawingLineCompletedCommand), typeof(ICommand), typeof(DrawingView));

        public event EventHandler<DrawingLineCompletedEventArgs> DrawingLineCompleted;

        public ObservableCollection<IDrawingLine> Lines
        {
            get => (ObservableCollection<IDrawingLine>)GetValue(LinesProperty);
            set => SetValue(LinesProperty, value);
        }

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        public float LineWidth
        {
            get => (float)GetValue(LineWidthProperty);
            set => SetValue(LineWidthProperty, value);
        }

        public bool IsMultiLineModeEnabled
        {
            get => (bool)GetValue(IsMultiLineModeEnabledProperty);
            set => SetValue(IsMultiLineModeEnabledProperty, value);
        }

        public bool ShouldClearOnFinish
        {
            get => (bool)GetValue(ShouldClearOnFinishProperty);
            set => SetValue(ShouldClearOnFinishProperty, value);
        }

        public ICommand DrawingLineCompletedCommand
        {
            get => (ICommand)GetValue(DrawingLineCompletedCommandProperty);
            set => SetValue(DrawingLineCompletedCommandProperty, value);
        }

        /// <summary>
        /// A finished stroke: in single-line mode it replaces the earlier ones; then the event and
        /// the command run, and the pad is cleared when ShouldClearOnFinish is set.
        /// </summary>
        public void OnDrawingLineCompleted(IDrawingLine lastDrawingLine)
        {
            if (!IsMultiLineModeEnabled)
                Lines.Clear();
            Lines.Add(lastDrawingLine);

            DrawingLineCompleted?.Invoke(this, new DrawingLineCompletedEventArgs(lastDrawingLine));
            if (DrawingLineCompletedCommand?.CanExecute(lastDrawingLine) == true)
                DrawingLineCompletedCommand.Execute(lastDrawingLine);

            if (ShouldClearOnFinish)
                Lines.Clear();
        }
    }
}
