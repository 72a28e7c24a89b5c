/*
 * Opens a URL and reports success as a boolean.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.Browser.Interfaces;

public interface IBrowserService
{
    Task<bool> OpenAsync(string url);
}
