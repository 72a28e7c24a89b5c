/*
 * In-memory event log that can add entries, read the latest ones, and clear them.
 */
namespace Mellatra.Core.Infrastructure.Loggers.Interfaces;

public interface IMemoryLogClient
{
    string[] GetLatestEvents();

    void Log(string logEvent);

    void Clear();
}
