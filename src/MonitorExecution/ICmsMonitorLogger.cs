/*
 * Receives failure and overrun messages for one monitored run.
 */
namespace QuaraNo.Cms.MonitorExecution;

public interface ICmsMonitorLogger
{
    /// <summary>
    /// Can be called from a timer thread while the action still runs.
    /// </summary>
    void Log(CmsMonitorExecutionSettings settings, string message);
}
