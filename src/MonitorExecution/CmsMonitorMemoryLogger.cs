using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace QuaraNo.Cms.MonitorExecution;

/// <summary>
/// Keeps the last MaxEntries monitor messages in memory and passes them to the application log.
/// </summary>
public class CmsMonitorMemoryLogger : ICmsMonitorLogger
{
    public int MaxEntries { get; set; } = 1000;
    public readonly ConcurrentQueue<string> Entries = new();
    protected readonly ILogger<CmsMonitorMemoryLogger> Logger;

    public CmsMonitorMemoryLogger(ILogger<CmsMonitorMemoryLogger> logger)
    {
        Logger = logger;
    }

    public virtual void Log(CmsMonitorExecutionSettings settings, string message)
    {
        var entry = $"{DateTime.Now:s} {settings.Source} {settings.Identifier}: {message}";
        Logger?.LogWarning("{Entry}", entry);
        Entries.Enqueue(entry);
        while (Entries.Count > MaxEntries && Entries.TryDequeue(out _)) { }
    }
}
