using System;

namespace JalneTia
{
	public interface IDocumentViewerService
	{
		/// <summary>
		/// Both methods return a bool; only the preview takes an optional callback.
		/// </summary>
		bool PresentDocumentViewerPreview(string filePath, bool isAnimated, Action callback = null);
		bool PresentDocumentViewerOptionsMenu(string filePath, bool presentAtLastTouchLocation, bool isAnimated);
	}
}
