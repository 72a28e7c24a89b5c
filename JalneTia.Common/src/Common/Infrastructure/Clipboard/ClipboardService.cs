/*
 * Copies text to the system clipboard through MAUI; null, empty or whitespace-only text is
 * ignored, so the clipboard keeps its previous contents.
 */
using JalneTia.Common.Infrastructure.Clipboard.Interfaces;

namespace JalneTia.Common.Infrastructure.Clipboard;

public class ClipboardService : IClipboardService
{
    public async Task SetTextAsync(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return;
        }

        await Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.Default.SetTextAsync(text);
    }
}
