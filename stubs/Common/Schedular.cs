// Stands in for the missing QuaraNo.Common library: the scheduler (items, periods, container and the background service).
using Microsoft.Extensions.Logging;

namespace QuaraNo.Common.Schedular;

public enum SchedularTerm { Minute = 1, Hour = 2, Day = 3, Week = 4, Month = 5, Year = 6 }

public enum SchedularCatchup { None, RunOnce, RunAll }

public interface IScheduleItemPeriod
{
    DayOfWeek? Day { get; set; }
    TimeSpan? TimeStart { get; set; }
    TimeSpan? TimeEnd { get; set; }
}

public abstract class ScheduleItemPeriod : IScheduleItemPeriod
{
    public virtual DayOfWeek? Day { get; set; }
    public virtual TimeSpan? TimeStart { get; set; }
    public virtual TimeSpan? TimeEnd { get; set; }

    /// <summary>True when moment lies on Day (if set) and inside TimeStart..TimeEnd (each bound if set; a window past midnight wraps).</summary>
    public static bool Matches(IScheduleItemPeriod p, DateTime moment)
    {
        if (p.Day != null && p.Day != moment.DayOfWeek)
            return false;
        var t = moment.TimeOfDay;
        if (p.TimeStart != null && p.TimeEnd != null && p.TimeStart > p.TimeEnd)
            return t >= p.TimeStart || t < p.TimeEnd;
        return (p.TimeStart == null || t >= p.TimeStart) && (p.TimeEnd == null || t < p.TimeEnd);
    }
}

public interface IScheduleItem
{
    System.Type ServiceType { get; }
}

public abstract class ScheduleItem : IScheduleItem
{
    public virtual bool HasRun { get; set; }
    public virtual SchedularCatchup? Catchup { get; set; }
    public virtual SchedularTerm? Term { get; set; }
    public virtual uint? Quantity { get; set; }
    public virtual DateTime? LastRunOn { get; set; }
    public virtual string Label { get; set; }
    public virtual System.Type ServiceType { get; set; }
    public virtual bool Inactive { get; set; }
    public virtual List<IScheduleItemPeriod> Limits { get; set; }
    /// <summary>Called by SchedularService with the item and the moment it runs for.</summary>
    public Action<IScheduleItem, DateTime> OnExecute { get; set; }

    /// <summary>The moment after from, one interval (Quantity × Term) later.</summary>
    public virtual DateTime Next(DateTime from)
    {
        var n = (int)Math.Max(Quantity ?? 1, 1);
        return Term switch
        {
            SchedularTerm.Minute => from.AddMinutes(n),
            SchedularTerm.Hour => from.AddHours(n),
            SchedularTerm.Week => from.AddDays(7 * n),
            SchedularTerm.Month => from.AddMonths(n),
            SchedularTerm.Year => from.AddYears(n),
            _ => from.AddDays(n),
        };
    }

    /// <summary>Due when never run, or one interval has passed since LastRunOn, and a Limits window (if any) matches.</summary>
    public virtual bool IsDue(DateTime moment) =>
        !Inactive && (LastRunOn == null || Next(LastRunOn.Value) <= moment)
        && (Limits == null || Limits.Count == 0 || Limits.Any(l => l != null && ScheduleItemPeriod.Matches(l, moment)));
}

public abstract class SchedularContainer
{
    public abstract List<IScheduleItem> ToList();
}

/// <summary>Background loop that checks the container's items every few seconds and runs the due ones.</summary>
public class SchedularService
{
    public readonly SchedularContainer Container;
    public readonly ILogger Logger;
    protected int _timeoutSeconds = 60;
    protected CancellationTokenSource _stop;
    protected Task _loop;

    public SchedularService(SchedularContainer container, ILogger logger)
    {
        Container = container;
        Logger = logger;
    }

    public void SetTimeoutSeconds(int seconds) => _timeoutSeconds = Math.Max(seconds, 1);

    public void Start()
    {
        if (_loop != null)
            return;
        _stop = new CancellationTokenSource();
        var token = _stop.Token;
        _loop = Task.Run(async () =>
        {
            while (!token.IsCancellationRequested)
            {
                try { RunDue(DateTime.Now); }
                catch (Exception ex) { Logger?.LogError(ex, "Schedular: {Message}", ex.Message); }
                try { await Task.Delay(TimeSpan.FromSeconds(_timeoutSeconds), token); }
                catch (OperationCanceledException) { break; }
            }
        });
    }

    public virtual void RunDue(DateTime now)
    {
        foreach (var item in Container.ToList() ?? [])
        {
            if (_stop?.IsCancellationRequested == true)
                return;
            if (item is not ScheduleItem si || !si.IsDue(now))
                continue;
            var moment = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond, now.Kind);
            si.LastRunOn = moment;
            si.HasRun = true;
            try { si.OnExecute?.Invoke(si, moment); }
            catch (Exception ex) { Logger?.LogError(ex, "Schedular item {Label}: {Message}", si.Label, ex.Message); }
        }
    }

    public void Stop()
    {
        _stop?.Cancel();
        try { _loop?.Wait(TimeSpan.FromSeconds(10)); } catch (Exception) { }
        _loop = null;
    }
}
