namespace JalneTia.Common.Presentation.DrawingView;

using CommunityToolkit.Maui.Core;

/// <summary>
/// Padding is nullable and optional, and null means none was given. RecommendedImageSize sets the
/// size of the drawing.
/// </summary>
public interface IDrawingViewService
{
	/// <summary>
	/// Gets the required size for a full-size drawing.
	/// </summary>
	/// <param name="lines">A collection of lines to be drawn.</param>
	/// <param name="recommendedImageSize">Size of the drawing.</param>
	/// <param name="backgroundColor">The background color.</param>
	/// <param name="padding">The padding.</param>
	Stream GetImageStream(IList<IDrawingLine> lines, Size recommendedImageSize, Color backgroundColor, Thickness? padding = null);
}
