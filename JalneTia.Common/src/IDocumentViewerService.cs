/*
 * Shows a document by file path, either as a preview or as an options menu; both return a bool,
 * and animation is on by default.
 */
using System;

namespace JalneTia
{
	public interface IDocumentViewerService
	{
		bool PresentDocumentViewerPreview(string filePath, bool isAnimated = true, Action callback = null);
		bool PresentDocumentViewerOptionsMenu(string filePath, bool presentAtLastTouchLocation = false, bool isAnimated = true);
	}
}
