/*
 * Writes log events to a file given by directory and file name, and can be cleared.
 */
using System.Threading.Tasks;

namespace Mellatra.Core.Infrastructure.Loggers.Interfaces;

public interface IPersistentLogClient
{
    Task LogAsync(string directoryPath, string fileName, string logEvent);

    void Clear();
}
