/*
 * Covers activities saved to and fetched from the activities service with an owner check, queued
 * tasks that the task helper runs on a worker, the monitor service with its memory logger, and
 * application log rows read back through EntityHelper. Each test that needs a request context
 * opens a scope from the shared site fixture and disposes it when the method ends. The queue test
 * cannot wait on the worker, so it polls the task objects' Progress instead.
 */
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Extensions.Activities;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.Models;
using QuaraNo.Cms.MonitorExecution;
using QuaraNo.Cms.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Content;

/// <summary>
/// Smallest possible activity: besides what ActivityBase gives it, its only own state is Source,
/// which the save-and-fetch test checks after a round trip.
/// </summary>
[ActivityLabel("TestImport")]
public class ImportActivity : ActivityBase<ImportActivity>
{
    public string Source { get; set; }
}

/// <summary>
/// When Fail is null, ExecuteTask returns whether the request context has a domain; otherwise it
/// throws InvalidOperationException with Fail as the message. This gives the queue test one task
/// that succeeds and one that fails.
/// </summary>
[ActivityLabel("TestTask")]
public class QueuedTestTask : ActivityBase<QueuedTestTask>, ActivityTask
{
    public string TaskID { get; set; }
    public string Fail { get; set; }
    public bool ExecuteTask(CmsRequestContext requestContext) => Fail == null ? requestContext.Domain != null : throw new InvalidOperationException(Fail);
}

/// <summary>
/// Every class in the "Site" collection shares one TestSite instance, and xUnit does not run them
/// in parallel with each other.
/// </summary>
[Collection("Site")]
public class BackgroundTests(TestSite site)
{
    // J46: an activity's states are saved to its stream and fetched back by its owner (or the system account) only
    [Fact]
    public void ActivitySavedAndFetched()
    {
        using var scope = site.Scope(out var requestContext);
        var activity = new ImportActivity { Source = "prices.csv", Progress = 40 };
        // The second save, after Progress changes to 100, must update the same activity, because
        // the fetch below uses that Id and expects 100.
        Assert.True(activity.Save(requestContext));
        activity.Progress = 100;
        Assert.True(activity.Save(requestContext));

        var fetched = ImportActivity.Fetch(requestContext.Account, activity.Id.Value);
        Assert.Equal(("prices.csv", 100), (fetched.Source, fetched.Progress));
        // GetActivityById must return the concrete ImportActivity built from the stored data, not
        // a base type.
        Assert.IsType<ImportActivity>(((CmsActivitiesService)site.Services.GetRequiredService<ICmsActivitiesService>()).GetActivityById(activity.Id.Value));
        var owned = new ImportActivity { Source = "own.csv" };
        // Saved with an explicit owner 7001, so a fetch as 7001 succeeds and one as 7002 gets
        // null.
        Assert.True(owned.Save(requestContext, new MockupAccountModel { Id = 7001 }));
        Assert.NotNull(ImportActivity.Fetch(new MockupAccountModel { Id = 7001 }, owned.Id.Value));
        Assert.Null(ImportActivity.Fetch(new MockupAccountModel { Id = 7002 }, owned.Id.Value));
        using var entityHelper = EntityHelper.Create();
        // An empty data collection gives null rather than an exception.
        Assert.Null(Extensions.ICmsActivitiesServiceExtensions.GetActivityFromData<ImportActivity>(site.Services.GetRequiredService<ICmsActivitiesService>(), entityHelper, []));
    }

    // J49: queued tasks run in order on the worker under the monitor, saved as done (100) or failed (-1 with the error)
    [Fact]
    public void QueuedTasksRunAndAreSaved()
    {
        using var scope = site.Scope(out var requestContext);
        var done = new QueuedTestTask { TaskID = "a" };
        var failed = new QueuedTestTask { TaskID = "b", Fail = "broken" };
        // Both tasks are queued in one call, in this order, and run on the worker, not on this
        // thread.
        site.Services.GetRequiredService<iCmsTaskHelper>().Add(requestContext, [done, failed]);

        // Waits at most 100 × 100 ms, about 10 s, and stops as soon as the failed task reaches -1.
        // Only that task is awaited, because done runs first.
        for (var wait = 0; failed.Progress != -1 && wait < 100; wait++) Thread.Sleep(100);
        Assert.Equal((100, -1, "broken"), (done.Progress, failed.Progress, failed.Error));
        using var entityHelper = EntityHelper.Create();
        // Reads the stored row, not the in-memory object, so the -1 is shown to be saved.
        Assert.Equal(-1, site.Services.GetRequiredService<ICmsActivitiesService>().FetchById<QueuedTestTask>(entityHelper, failed.Id).Progress);
    }

    // The monitor runs the action on the caller's thread, hands an exception to Error and logs the failure and the overrun
    [Fact]
    public void MonitoredExecutionReportsErrorsAndOverruns()
    {
        var monitor = site.Services.GetRequiredService<ICmsMonitorExecutionService>();
        var log = (CmsMonitorMemoryLogger)site.Services.GetRequiredService<ICmsMonitorLogger>();
        Exception error = null;
        var thread = 0;
        monitor.Execute(new CmsMonitorExecutionSettings
        {
            Source = "test", Identifier = "slow-job", MaxExecutionTime = TimeSpan.FromMilliseconds(50),
            Action = () => { thread = Environment.CurrentManagedThreadId; Thread.Sleep(200); throw new TimeoutException("late"); },
            Error = e => error = e
        });
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        Assert.IsType<TimeoutException>(error);
        Assert.Contains(log.Entries, e => e.Contains("slow-job: running longer than"));
        Assert.Contains(log.Entries, e => e.Contains("slow-job: failed: late"));
    }

    // J50: application log entries are saved with their category (created once), level and account; empty messages are not
    [Fact]
    public void ApplicationLogWritesEntries()
    {
        using var scope = site.Scope(out var requestContext);
        var logging = site.Services.GetRequiredService<ApplicationLogging>();
        // Only this overload takes a request context, and its account is checked on the first row
        // below.
        Assert.True(logging.Log(requestContext, "TestCategory", "first"));
        Assert.True(logging.Log("TestCategory", new InvalidOperationException("second")));
        // An empty message returns false and writes no row, which is why exactly two entries are
        // expected.
        Assert.False(logging.Log("TestCategory", ""));

        using var entityHelper = EntityHelper.Create();
        // Assert.Single proves that logging twice under the same category did not create a second
        // category row.
        var category = Assert.Single(entityHelper.FetchCollection<LogCategoryEntity>(LogCategoryFields.Category == "TestCategory"));
        // Ordering by Id gives the order of insertion, so index 0 is "first".
        var entries = entityHelper.FetchCollection<LogEntity>(LogFields.FkCategory == category.Id).OrderBy(l => l.Id).ToList();
        Assert.Equal(2, entries.Count);
        Assert.Equal(("first", ApplicationLoggingLevel.Warning, requestContext.Account.Id), (entries[0].Message, entries[0].Level, entries[0].FkAccount));
        // The exception's row starts with its message and a newline; the rest of the text is not
        // checked.
        Assert.StartsWith("second\n", entries[1].Message);
        Assert.Equal(ApplicationLoggingLevel.Error, entries[1].Level);
    }
}
