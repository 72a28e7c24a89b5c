namespace Mellatra.Core.Infrastructure;

/// <summary>
/// Marks a source of repository data, API or legacy.
/// </summary>
public interface IDataSource;
