namespace QuaraNo.Cms.MonitorExecution;

public interface ICmsMonitorExecutionService
{
    /// <summary>
    /// Runs settings.Action synchronously on the calling thread; exceptions go to settings.Error.
    /// </summary>
    void Execute(CmsMonitorExecutionSettings settings);
}
