using QuaraNo.Cms.Common.Maintenance;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Threading;
using QuaraNo.Common.Schedular;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Host;

/// <summary>Background jobs of the running host: the mutation tracker and the scheduler.</summary>
[Collection("Host")]
public class HostBackgroundTests(HostFixture host)
{
    // J47: Mutation logging and background handlers: a mutation logged under a handler's source during a request is handed to
    // that handler by the tracker that the mutation middleware wakes after requests, and is marked handled
    [Fact]
    public async Task HandsLoggedMutationsToTheirHandler()
    {
        // This instance registers itself on first use (the tracker's first pass); mutations logged before are not replayed to it.
        Assert.NotNull(host.Get<QuaraNo.Cms.Instance.ICmsInstance>().Id);
        var client = host.Client();
        await client.GetStringAsync("/test/mutate?id=47");
        for (var wait = DateTime.Now.AddSeconds(30); !TestMutationHandler.Instance.Handled.Contains(47u) && DateTime.Now < wait; await Task.Delay(200))
            await client.GetAsync("/health");
        Assert.Contains(47u, TestMutationHandler.Instance.Handled);
        using var entityHelper = EntityHelper.Create();
        var mutation = entityHelper.FetchEntity<TrackMutationsEntity>(TrackMutationsFields.FkSource == TestMutationHandler.Instance.FkSource & TrackMutationsFields.FkMutation == 47u);
        Assert.Equal(TypeOfMutation.Update, mutation.Mutation);
        Assert.Equal(MutationHandledState.Handled, entityHelper.FetchEntity<CmsTrackMutationsHandledEntity>(CmsTrackMutationsHandledFields.FkMutation == mutation.Id).State);
    }

    // J48: Scheduled tasks and maintenance: a schedule row naming the MaintenanceService runs on the site's domain at the
    // scheduler's tick; the run is kept as an activity with every clean-up OK, old log entries are gone and the run time is stored
    [Fact]
    public void RunsTheMaintenanceSchedule()
    {
        var domain = host.SiteDomain();
        using var entityHelper = EntityHelper.Create();
        var oldLog = new LogEntity { Message = "j48", DateCreated = DateTime.Now.AddDays(-host.Get<MaintenanceSettings>().DaysCleanupLogs - 1) };
        oldLog.Save(entityHelper);
        var schedule = new CmsSchedularEntity { Objecttype = typeof(MaintenanceService).FullName, FkDomain = domain.Id, Term = SchedularTerm.Day, Quantity = 1, DateCreated = DateTime.Now, DateModified = DateTime.Now };
        schedule.Save(entityHelper);

        ((CmsSchedularService)host.Get<iCmsSchedular>()).Schedular.RunDue(DateTime.Now);

        var run = host.Get<QuaraNo.Cms.Activities.ICmsActivitiesService>().FetchLatest<MaintenanceRunActivity>();
        Assert.True(run.Progress == 100, run.Log);
        Assert.Null(entityHelper.FetchEntity<LogEntity>(LogFields.Id == oldLog.Id));
        Assert.NotNull(entityHelper.FetchEntity<CmsSchedularEntity>(CmsSchedularFields.Id == schedule.Id).LastRunOn);
    }
}
