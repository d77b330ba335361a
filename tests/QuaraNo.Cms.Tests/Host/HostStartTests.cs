using System.Net;
using Xunit;

namespace QuaraNo.Cms.Tests.Host;

[Collection("Host")]
public class HostStartTests(HostFixture host)
{
    // J1: Start a site: the host starts in Development (every service can be built), /health answers for localhost only,
    // a path without controller gets the framework's 404 and a file under the public cache path is served
    [Fact]
    public async Task StartsAndJoinsThePipeline()
    {
        var client = host.Client();
        Assert.Equal("Healthy", await client.GetStringAsync("/health"));
        Assert.Equal(HttpStatusCode.NotFound, (await client.SendAsync(new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1/health"))).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/no/controller")).StatusCode);
        var appInfo = host.Get<QuaraNo.Cms.Common.CmsApplicationInfo>();
        File.WriteAllText(Path.Combine(appInfo.PublicCachePath, "j1.txt"), "cached");
        Assert.Equal("cached", await client.GetStringAsync("/cache/j1.txt"));
    }

    // J2: Site plug-ins: services, configure, maintenance, middleware and mutation-handler plug-ins are found and run
    [Fact]
    public async Task RunsThePlugins()
    {
        Assert.NotNull(host.App.Services.GetService<PluginCalls>());
        Assert.True(PluginCalls.Ran[nameof(ICmsConfigure)]);
        Assert.True(PluginCalls.Ran[nameof(ICmsConfigureMaintenance)]);
        Assert.True(PluginCalls.Ran[nameof(ICmsConfigureMiddlewareMutationHandler)]);
        Assert.Equal("middleware", (await host.Client().GetAsync("/no/controller")).Headers.GetValues("X-Plugin").Single());
    }

    // J4: Request context: each request gets a new scoped context (its storage starts empty); background work gets a
    // local context on top of the stack, which leaves it when disposed
    [Fact]
    public async Task GivesEachRequestItsContext()
    {
        var client = host.Client();
        Assert.Equal("False|False", await client.GetStringAsync("/test/storage"));
        Assert.Equal("False|False", await client.GetStringAsync("/test/storage"));

        using var scope = host.App.Services.CreateScope();
        var stack = scope.ServiceProvider.GetRequiredService<QuaraNo.Cms.Requests.CmsRequestContextStack>();
        var local = QuaraNo.Cms.Requests.CmsRequestContextStackExtensions.CreateLocalRequestSystemAccountContext(stack, host.SiteDomain());
        Assert.Same(local, stack.Current);
        Assert.True(local.IsLocalThread);
        Assert.Equal("j4", local.Storage("j4"));
        local.Dispose();
        Assert.Null(stack.Current);
    }
}
