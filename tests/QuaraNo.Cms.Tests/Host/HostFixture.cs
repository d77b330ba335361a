using Microsoft.AspNetCore.TestHost;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Host;

/// <summary>The site's Startup, as example/Startup.cs writes it.</summary>
public class TestStartup : CmsStartupBase
{
    public TestStartup(IWebHostEnvironment env, IConfiguration configuration) : base(env, configuration) { }
}

/// <summary>
/// One test host for the host tests, started the way the example starts (CmsProgramBase, Development), with its content
/// root and LiteDB file in a temporary folder. The ORM handler and the statics are process-wide, so the tests share it.
/// </summary>
public class HostFixture : IDisposable
{
    public readonly string Root = Directory.CreateTempSubdirectory("cmshost").FullName;
    public readonly IHost App;

    public HostFixture()
    {
        App = CmsProgramBase<TestStartup>.CreateWebHostBuilder([])
            .UseEnvironment("Development")
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> { ["cms:ConnectionString"] = "Filename=data/cms.db;Connection=shared" }))
            .ConfigureWebHost(b => b.UseTestServer().UseContentRoot(Root))
            .Start();
    }

    public T Get<T>() => App.Services.GetRequiredService<T>();

    DomainEntity _domain;
    /// <summary>The site's domain with its DNS entry for localhost, saved once as a site keeps it (the tests before run on the mock-up).</summary>
    public DomainEntity SiteDomain()
    {
        lock (this)
        {
            if (_domain != null) return _domain;
            using var entityHelper = EntityHelper.Create();
            var domain = new DomainEntity { Name = "localhost", Role = DomainRole.Hosted, DateCreated = DateTime.Now };
            domain.Save(entityHelper);
            var dns = new DomainDnsEntity { FkDomain = domain.Id, Dns = "localhost", DateCreated = DateTime.Now };
            dns.Save(entityHelper);
            domain.FkDefaultDns = dns.Id;
            domain.Save(entityHelper);
            return _domain = domain;
        }
    }
    public HttpClient Client() => App.GetTestClient();

    public void Dispose()
    {
        App.StopAsync().Wait();
        App.Dispose();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}

[CollectionDefinition("Host", DisableParallelization = true)]
public class HostCollection : ICollectionFixture<HostFixture> { }
