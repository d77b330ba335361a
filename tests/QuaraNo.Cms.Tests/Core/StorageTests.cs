/*
 * Covers three shared stores of the test site: the key/value store with global and per-domain
 * entries, the site-structure cache and its flush through cache control, and the instance registry
 * with per-instance mutation handling. State lives in the shared site database, so keys and
 * mutation sources use names unique to this test.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Instance;
using QuaraNo.Common.Caching;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Core;

[Collection("Site")]
public class StorageTests(TestSite site)
{
    class Options { public int Size { get; set; } }

    // J53: the key/value store keeps global and per-domain values apart, typed and serialized; the cache control empties the caches
    [Fact]
    public void KeyValueStoreAndCacheFlush()
    {
        // The scope supplies the context the helpers use; the context itself is not needed here.
        using var scope = site.Scope(out _);
        var store = site.Services.GetRequiredService<CmsKeyValueStoreHelper>();
        store.Set("kv-key", "7");
        // The same key under the domain stays separate: setting the global value to 8 below leaves
        // it as "domain".
        store.Set(site.Domain, "kv-key", "domain");
        store.SetSerialized("kv-options", new Options { Size = 3 });
        // Get<int> converts the stored text "7" to 7.
        Assert.Equal(7, store.Get<int>("kv-key"));
        Assert.Equal("domain", store.Get(site.Domain, "kv-key"));
        Assert.Equal(3, store.Deserialize<Options>("kv-options").Size);
        // A key never set gives null.
        Assert.Null(store.Get("kv-missing"));
        store.Set("kv-key", "8");
        Assert.Equal("8", store.Get("kv-key"));
        Assert.Equal("domain", store.Get(site.Domain, "kv-key"));

        var structure = site.Services.GetRequiredService<QuaraNo.Cms.Nodes.SiteStructureHelper>();
        var tree = structure.Container();
        // Container is cached, so two calls return the same object until ForceUpdate replaces it.
        Assert.Same(tree, structure.Container());
        var control = site.Services.GetRequiredService<ICacheControlService>();
        Assert.Contains(typeof(CmsHtmlCacheContainer), control.GetCacheControlTypes());
        control.ForceUpdate(site.Services);
        Assert.NotSame(tree, structure.Container());
    }

    // J54: an instance keeps its id in private storage and registers itself once; a configured instance_id is another instance,
    // which handles the mutations on its own
    [Fact]
    public void InstanceRegistersOnceAndKeepsItsId()
    {
        using var scope = site.Scope(out _);
        var info = site.Services.GetRequiredService<CmsApplicationInfo>();
        var first = site.Services.GetRequiredService<ICmsInstance>();
        // A second CmsInstance built from the same settings and info reads the id saved in private
        // storage, so both agree on Current and Id.
        var again = new CmsInstance(site.Services.GetRequiredService<CmsSettingsHelper>(), info);
        Assert.NotEqual(Guid.Empty, first.Current);
        Assert.Equal((first.Current, first.Id), (again.Current, again.Id));
        // The file holds just the GUID text.
        Assert.Equal(first.Current.ToString(), File.ReadAllText(Path.Combine(info.PrivateStoragePath, "instance", "instance.json")));

        var otherId = Guid.NewGuid();
        var settings = new CmsSettingsHelper(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["cms:instance_id"] = otherId.ToString() }).Build());
        // A configured instance_id takes the place of the stored one and gets its own row.
        var other = new CmsInstance(settings, info);
        Assert.Equal(otherId, other.Current);
        Assert.NotEqual(first.Id, other.Id);
        using var eh = EntityHelper.Create();
        var rows = eh.FetchCollection<CmsInstanceEntity>().Select(i => i.Instance).ToList();
        // Exactly one row for the first instance, even though it was constructed twice.
        Assert.Equal(1, rows.Count(i => i == first.Current.ToString()));
        Assert.Contains(otherId.ToString(), rows);

        // A mutation handled by the first instance is still the next one for the other
        var mutations = site.Services.GetRequiredService<QuaraNo.Cms.TrackMutations.MutationLoggerHelper>();
        // Logs an update under source "j54" with id 54; fetching the highest Id then returns that
        // row.
        mutations.Log(null, eh, "j54", 54, TypeOfMutation.Update);
        var logged = eh.FetchEntity<TrackMutationsEntity>(new QuaraNo.Orm.Query().SetTable(TrackMutationsFields.Table).AddOrder(TrackMutationsFields.Id, QuaraNo.Orm.OrderByDirection.Descending));
        mutations.MarkAsHandled(eh, eh.FetchEntity<CmsInstanceEntity>(CmsInstanceFields.Id == first.Id.Value), logged);
        // Starting from logged.Id - 1, the first instance finds nothing because it handled the
        // mutation, while the other still gets it, so handled state is kept per instance.
        Assert.Null(mutations.GetNext(eh, first.Id.Value, logged.Id - 1));
        Assert.Equal(logged.Id, mutations.GetNext(eh, other.Id.Value, logged.Id - 1)?.Id);
    }
}
