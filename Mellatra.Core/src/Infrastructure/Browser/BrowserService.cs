/*
 * Opens a URL through MAUI's Browser API and returns its success flag.
 */
using Microsoft.Maui.ApplicationModel;
using Mellatra.Core.Infrastructure.Browser.Interfaces;

namespace Mellatra.Core.Infrastructure.Browser;

public class BrowserService : IBrowserService
{
    public async Task<bool> OpenAsync(string url)
    {
        return await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(url);
    }
}
