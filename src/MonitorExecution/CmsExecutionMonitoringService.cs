namespace QuaraNo.Cms.MonitorExecution;

/// <summary>
/// Runs actions on the caller's thread and reports errors and runs that exceed their
/// MaxExecutionTime to the ICmsMonitorLogger.
/// </summary>
public class CmsExecutionMonitoringService : ICmsMonitorExecutionService
{
    protected readonly ICmsMonitorLogger Logger;

    public CmsExecutionMonitoringService(ICmsMonitorLogger logger)
    {
        Logger = logger;
    }

    public virtual void Execute(CmsMonitorExecutionSettings settings)
    {
        if (settings.CancellationToken.IsCancellationRequested)
            return;
        var started = DateTime.Now;
        var limit = settings.MaxExecutionTime;
        // Reports an overrun while the action is still running.
        using var watchdog = limit == Timeout.InfiniteTimeSpan || limit <= TimeSpan.Zero ? null
            : new Timer(_ => Logger.Log(settings, $"running longer than {limit}"), null, limit, Timeout.InfiniteTimeSpan);
        try
        {
            settings.Action?.Invoke();
        }
        catch (Exception ex)
        {
            Logger.Log(settings, $"failed: {ex.Message}");
            settings.Error?.Invoke(ex);
        }
        finally
        {
            if (watchdog != null && DateTime.Now - started > limit)
                Logger.Log(settings, $"finished after {DateTime.Now - started}, limit {limit}");
        }
    }
}
