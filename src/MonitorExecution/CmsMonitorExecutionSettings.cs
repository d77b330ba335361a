namespace QuaraNo.Cms.MonitorExecution;

/// <summary>
/// One monitored execution: what runs, who asked, and how long it may take.
/// </summary>
public class CmsMonitorExecutionSettings
{
    public CancellationToken CancellationToken { get; set; }
    public string Source { get; set; }
    public string Identifier { get; set; }
    /// <summary>Time after which the run is reported as overdue; infinite when not set.</summary>
    public TimeSpan MaxExecutionTime { get; set; } = Timeout.InfiniteTimeSpan;
    public Action Action { get; set; }
    /// <summary>Receives an exception of Action; it is not rethrown.</summary>
    public Action<Exception> Error { get; set; }
}
