namespace JalneTia.Common.Infrastructure.Clipboard.Interfaces;

/// <summary>
/// Await the returned task before assuming the clipboard holds the text.
/// </summary>
public interface IClipboardService
{
	/// <summary>
	/// Sets the text to be stored in the device's clipboard.
	/// </summary>
	/// <param name="text">The text to be set in the device's clipboard.</param>
	/// <returns>An awaitable task.</returns>
	Task SetTextAsync(string text);
}
