/*
 * Plug-in classes the host finds as a site's own, each implementing one configuration hook and
 * noting in a shared static dictionary that it ran. The mutation-handler hook also creates
 * TestMutationHandler, keeps it in a static field and registers it, so the background tests can
 * read which mutations it was given.
 */
using QuaraNo.Cms.TrackMutations;

namespace QuaraNo.Cms.Tests.Host;

/// <summary>Site plug-ins, found by type the way a site's own are; each notes that it ran.</summary>
public class PluginCalls
{
    /// <summary>
    /// Static so tests can read it without resolving a service; the concurrent dictionary accepts
    /// writes from any thread.
    /// </summary>
    public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> Ran = new();
}

public class TestConfigureServices : ICmsConfigureServices
{
    /// <summary>
    /// Registers PluginCalls as a singleton, so its presence in the container shows this hook ran.
    /// </summary>
    public void ConfigureServices(IServiceCollection services) => services.AddSingleton<PluginCalls>();
}

public class TestConfigure : ICmsConfigure
{
    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILoggerFactory loggerFactory) => PluginCalls.Ran[nameof(ICmsConfigure)] = true;
}

public class TestConfigureMaintenance : ICmsConfigureMaintenance
{
    public void ConfigureMaintenance(IServiceProvider serviceProvider) => PluginCalls.Ran[nameof(ICmsConfigureMaintenance)] = true;
}

public class TestConfigureMiddleware : ICmsConfigureMiddleware
{
    /// <summary>
    /// Adds the X-Plugin header to each response passing through, then calls the next middleware.
    /// </summary>
    public void ConfigureMiddleware(IApplicationBuilder app, IWebHostEnvironment env, ILoggerFactory loggerFactory) =>
        app.Use((context, next) => { context.Response.Headers["X-Plugin"] = "middleware"; return next(); });
}

public class TestConfigureMutationHandler : ICmsConfigureMiddlewareMutationHandler
{
    public void ConfigureMiddlewareMutationHandler(IApplicationBuilder app, MutationHandlerContainer container)
    {
        // Records whether a container was passed, not just that the hook ran.
        PluginCalls.Ran[nameof(ICmsConfigureMiddlewareMutationHandler)] = container != null;
        // ActivatorUtilities fills the constructor's logger helper and scope factory from the
        // application services; the static Instance gives tests the same object the container
        // holds.
        container.Register(TestMutationHandler.Instance = ActivatorUtilities.CreateInstance<TestMutationHandler>(app.ApplicationServices));
    }
}

/// <summary>A site's mutation handler (an indexer): notes the mutations of its own source that the background tracker hands it.</summary>
public class TestMutationHandler(MutationLoggerHelper loggerHelper, IServiceScopeFactory scopes) : DefaultMutationHandlerBase(loggerHelper, scopes)
{
    public static TestMutationHandler Instance;
    public readonly System.Collections.Concurrent.ConcurrentBag<uint> Handled = new();

    public override bool HandleMutation(CmsRequestContext requestContext, TrackMutationModel mutation)
    {
        // Mutations of other sources are declined with false, so only this handler's own source is
        // recorded.
        if (mutation.FkSource != FkSource) return false;
        Handled.Add(mutation.FkMutation.Value);
        return true;
    }
}

public class TestConfigureViewHelper : ICmsConfigureViewHelper
{
    /// <summary>
    /// The "~/site.ico" value is what the asset test expects to see rendered as /site.ico.
    /// </summary>
    public void ConfigureViewHelper(CmsRequestContext requestContext, CmsViewHelper viewHelper) => viewHelper.Favicon = "~/site.ico";
}
