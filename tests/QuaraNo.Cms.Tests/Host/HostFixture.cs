using Microsoft.AspNetCore.TestHost;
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
