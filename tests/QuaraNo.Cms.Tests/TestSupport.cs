using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.FileProviders;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Requests;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests;

[CollectionDefinition("Site", DisableParallelization = true)]
public class SiteCollection : ICollectionFixture<TestSite> { }

/// <summary>
/// The services as CmsStartupBase registers them, built without a web host: content root and LiteDB file in a temporary
/// folder, the ORM handler registered globally, the statics set as Configure sets them, and one hosted domain with its DNS entry.
/// </summary>
public class TestSite : IDisposable
{
    class Startup(IWebHostEnvironment env, IConfiguration configuration) : CmsStartupBase(env, configuration) { }
    class Env : IWebHostEnvironment
    {
        public string EnvironmentName { get; set; } = "Development";
        public string ApplicationName { get; set; } = "QuaraNo.Cms.Tests";
        public string ContentRootPath { get; set; }
        public string WebRootPath { get; set; }
        public IFileProvider ContentRootFileProvider { get; set; }
        public IFileProvider WebRootFileProvider { get; set; }
    }

    public readonly string Root = Directory.CreateTempSubdirectory("cmstest").FullName;
    public readonly ServiceProvider Services;
    public readonly DomainEntity Domain;
    public readonly DomainDnsEntity Dns;
    readonly IEntityProviderHandler _handler;

    public TestSite()
    {
        // The file-cache maintenance cleans the system temp folder as temporary files; as a site, this one doesn't lie under it.
        Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cmstest-temp")).FullName);
        // No wwwroot, as in the example: the public cache "cache" and the private storage "cachePrivate" are siblings.
        var env = new Env { ContentRootPath = Root };
        env.ContentRootFileProvider = new PhysicalFileProvider(env.ContentRootPath);
        env.WebRootFileProvider = new NullFileProvider();
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            { ["cms:ConnectionString"] = $"Filename={Root}/cms.db" }).Build();
        var services = new ServiceCollection().AddLogging()
            .AddSingleton<IWebHostEnvironment>(env).AddSingleton<IHostEnvironment>(env)
            .AddSingleton<IHostApplicationLifetime, Microsoft.Extensions.Hosting.Internal.ApplicationLifetime>()
            .AddSingleton(new System.Diagnostics.DiagnosticListener("Microsoft.AspNetCore"))
            .AddSingleton<System.Diagnostics.DiagnosticSource>(s => s.GetRequiredService<System.Diagnostics.DiagnosticListener>());
        var startup = new Startup(env, configuration);
        startup.ConfigureServices(services);
        Services = services.BuildServiceProvider();
        _handler = Services.GetRequiredService<IEntityProviderHandler>();
        startup.ConfigureStatics(Services);
        startup.ConfigureServiceInstances(Services);
        using var entityHelper = EntityHelper.Create();
        Domain = new DomainEntity { Name = "test", Role = DomainRole.Hosted, Protocols = DomainProtocols.HttpsOnly, DateCreated = DateTime.Now,
            SiteOwnerJson = "{\"CompanyName\":\"Test BV\",\"Email\":\"info@test.local\",\"City\":\"Utrecht\",\"SearchAction\":\"~/search?q={search_term_string}\",\"GoogleAnalyticsIDs\":[\"G-TEST\"]}" };
        Domain.Save(entityHelper);
        Dns = new DomainDnsEntity { FkDomain = Domain.Id, Dns = "www.test.local", DateCreated = DateTime.Now };
        Dns.Save(entityHelper);
        Domain.FkDefaultDns = Dns.Id;
        Domain.Save(entityHelper);
        Home = SaveNodes(entityHelper, out About);
    }

    /// <summary>A published home page of the test domain (Html article) with an "about" child (Markdown).</summary>
    public readonly NodeEntity Home, About;

    NodeEntity SaveNodes(EntityHelper entityHelper, out NodeEntity about)
    {
        NodeEntity Node(uint? parent, string label, string url, string title, eNodeArticleFormat format, string article)
        {
            var node = new NodeEntity { PkId = parent, Label = label, Url = url, Title = title, TitleMenu = title, ContentType = eNodeContentType.CmsPage,
                State = eNodeState.Publish, ArticleFormat = format, Article = article, Prio = 1, DateCreated = DateTime.Now, DateModified = DateTime.Now };
            node.Save(entityHelper);
            return node;
        }
        var home = Node(null, "home", "~", "Home", eNodeArticleFormat.Html, "<p><a href=\"~/about\">About</a></p>");
        new NodeProfileEntity { FkNode = home.Id, FkDomain = Domain.Id, DateCreated = DateTime.Now, DateModified = DateTime.Now }.Save(entityHelper);
        about = Node(home.Id, "about", "about", "About us", eNodeArticleFormat.Markdown, "**About** [home](~/)");
        return home;
    }

    /// <summary>A background request context (system account, hosted domain) in a new scope; dispose the scope.</summary>
    public IServiceScope Scope(out CmsRequestContext requestContext)
    {
        ((EntityProviderHandler)_handler).RegisterGlobal();
        var scope = Services.CreateScope();
        requestContext = scope.CreateLocalRequestSystemAccountContext();
        return scope;
    }

    /// <summary>The request context of an https GET of pathAndQuery on the test domain (a DefaultHttpContext, no server); dispose the scope.</summary>
    public IServiceScope Online(string pathAndQuery, out CmsRequestContext requestContext, string cookie = null)
    {
        ((EntityProviderHandler)_handler).RegisterGlobal();
        var scope = Services.CreateScope();
        var http = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
        var uri = new Uri("https://" + Dns.Dns + pathAndQuery);
        (http.Request.Scheme, http.Request.Host, http.Request.Path, http.Request.QueryString) = ("https", new HostString(uri.Host), uri.AbsolutePath, new QueryString(uri.Query));
        http.Request.Headers.UserAgent = "xunit";
        if (cookie != null) http.Request.Headers.Cookie = cookie;
        http.SetEndpoint(new Endpoint(_ => Task.CompletedTask, EndpointMetadataCollection.Empty, "test")); // as UseRouting sets it
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = http;
        requestContext = scope.ServiceProvider.GetRequiredService<CmsRequestContext>();
        requestContext.ValidateRequest(); // as RequestHelperMiddleware does
        return scope;
    }

    /// <summary>An HtmlHelper for a view of model T, contextualized on the request of the given scope.</summary>
    public IHtmlHelper<T> Html<T>(IServiceScope scope, T model)
    {
        var http = scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext ?? new DefaultHttpContext { RequestServices = scope.ServiceProvider };
        var metadata = scope.ServiceProvider.GetRequiredService<IModelMetadataProvider>();
        var viewContext = new ViewContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), new NullView(),
            new ViewDataDictionary<T>(metadata, new ModelStateDictionary()) { Model = model },
            new TempDataDictionary(http, new NullTempData()), TextWriter.Null, new HtmlHelperOptions());
        var html = scope.ServiceProvider.GetRequiredService<IHtmlHelper<T>>();
        ((IViewContextAware)html).Contextualize(viewContext);
        return html;
    }

    class NullView : Microsoft.AspNetCore.Mvc.ViewEngines.IView
    {
        public string Path => "/Views/Test.cshtml";
        public Task RenderAsync(ViewContext context) => Task.CompletedTask;
    }
    class NullTempData : ITempDataProvider
    {
        public IDictionary<string, object> LoadTempData(HttpContext context) => new Dictionary<string, object>();
        public void SaveTempData(HttpContext context, IDictionary<string, object> values) { }
    }

    public void Dispose()
    {
        Services.Dispose();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
