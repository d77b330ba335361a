/*
 * Abstract startup base for an ASP.NET Core CMS host that registers its services and builds its
 * request pipeline. ConfigureServices adds a fixed set of registrations and then calls virtual
 * helpers in a set order, ending with types discovered through ICmsConfigureServices. Configure
 * then runs timed setup steps (entity handler check, error handling, startup instantiation, static
 * properties, maintenance hooks) before adding middleware in pipeline order. The service
 * collection itself and the CmsSettings instance built in the constructor are registered as
 * singletons, so later steps can reach them through the provider. Subclasses change behaviour by
 * overriding the virtual hooks, several of which are empty here.
 */
using System.Globalization;
using System.Diagnostics;
using System.Reflection;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Views;
using QuaraNo.Cms.Iso3166;
using QuaraNo.Cms.Common.Maintenance;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Session;
using QuaraNo.Cms.Media.FileCache;
using QuaraNo.Common;
using QuaraNo.Common.Threading;
using QuaraNo.Common.Locking;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Requests;
using QuaraNo.Cms.TrackMutations;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Localization;
using QuaraNo.Common.Encryption;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.Extensions.Options;
using System.Text;
using QuaraNo.Cms.MonitorExecution;
using QuaraNo.Cms.Localization;
using QuaraNo.Cms.Serialization;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Cache;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Seo;
using QuaraNo.Cms.MarkdownParser;
using QuaraNo.Cms.Instance;
using QuaraNo.Common.Schedular;
using QuaraNo.Cms.Threading;
using QuaraNo.Cms.TemporaryFiles;
using QuaraNo.Cms.ErrorHandling;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.Compatibility;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Cms.Download;
using QuaraNo.Cms.Media;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.ImageMagick;
using QuaraNo.Common.Mimetype;
using QuaraNo.Orm;
using QuaraNo.Common.IO;
using QuaraNo.Cms.Nodes;
using Microsoft.AspNetCore.SignalR;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.Kubernetes;
using QuaraNo.Common.IO.Zip;
using System.IO.Compression;
using Microsoft.AspNetCore.ResponseCompression;
using QuaraNo.Common.Convert;
using QuaraNo.Cms.Domain;
using Microsoft.Net.Http.Headers;
using Microsoft.Extensions.FileProviders;
using Microsoft.AspNetCore.StaticFiles;
using QuaraNo.Orm.Entities;
using Microsoft.Extensions.Logging;
namespace QuaraNo.Cms {
public abstract class CmsStartupBase {
public const long OneGigabyte = 1073741824;
/// <summary>
/// Equals 100 × 1024 × 1024 bytes, and is the request body limit used when MaxRequestSize is
/// missing or not positive.
/// </summary>
public const long HundertMegaByte = 104857600;
public const string DefaultRouteName = "default_route";
/// <summary>
/// Matches a controller segment, an action that defaults to Index and an optional id; for example
/// "/Home" resolves to Home.Index. Both the endpoint route and the cached route use this template.
/// </summary>
public const string DefaultRouteControllerActionId = "{controller}/{action=Index}/{id?}";
public CmsStartupBase(IWebHostEnvironment env, IConfiguration configuration) {
Environment = env;
Configuration = configuration;
CmsSettings = new CmsSettingsHelper(configuration);
// Registers the code page encodings so that Encoding.GetEncoding can return legacy code pages,
// which .NET Core does not include by default.
Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
}
public virtual IConfiguration Configuration { private set; get; }
public virtual IWebHostEnvironment Environment { private set; get; }
/// <summary>
/// Created once in the constructor and registered in ConfigureServices through a factory, so DI
/// hands out this same instance rather than building a new one.
/// </summary>
public virtual CmsSettingsHelper CmsSettings { private set; get; }
public virtual void ConfigureServices(IServiceCollection services) {
// Registering the collection itself lets ConfigureInstantiateOnStartup scan it after the provider
// is built. CmsViewHelper and CmsAcceptCookieModel are built once per scope by their singleton
// services.
services
.AddSingleton<IConfiguration>(Configuration)
.AddSingleton<IServiceCollection>(services)
.AddSingleton<ICacheControlService, ServiceProviderCacheControlService>()
.AddTransient<ICmsActionContextFactory, CmsActionContextFactory>()
.AddSingleton<ICmsTemporaryFilesService,CmsTemporaryFilesService>()
.AddSingleton<IApplicationStopperHandler,ApplicationStopperHandler>()
.AddSingleton<ICmsExceptionHandler,CmsExceptionHandler>()
.AddSingleton<ICmsAuthorizationService,CmsAuthorizationCacheService>()
.AddSingleton<ICmsAuthorizationContextService,CmsAuthorizationDatabaseContextService>()
.AddScoped<ISessionRequestValidationContextService,SessionRequestValidationContextService>()
.AddSingleton<CmsSettingsHelper>(s => CmsSettings)
.AddSingleton<MaintenanceSettings>()
.AddSingleton<Iso3166CacheHelper>()
.AddSingleton<ICmsViewDescriptorService, CmsViewDescriptorService>()
.AddSingleton(typeof(ViewsDescriptionCache<>))
.AddSingleton<CmsHtmlCacheContainer>()
.AddSingleton<IProcessHelper,ProcessHelper>()
.AddSingleton<ICmsViewHelperDefaults, CmsViewHelperDefaults>()
.AddSingleton<CmsViewHelperService>()
.AddScoped<CmsViewHelper>(s => s.GetRequiredService<CmsViewHelperService>().CreateNewHelper(s))
.AddSingleton<QuaraNo.Cms.Cookies.AcceptCookie.ICmsAcceptCookieService, QuaraNo.Cms.Cookies.AcceptCookie.CmsAcceptCookieService>()
.AddScoped<QuaraNo.Cms.Cookies.AcceptCookie.CmsAcceptCookieModel>(s => s.GetRequiredService<QuaraNo.Cms.Cookies.AcceptCookie.ICmsAcceptCookieService>().GetCurrent(s.GetRequiredService<CmsRequestContext>()))
.AddScoped<ClientValidationMessages>()
.AddSingleton<CmsService>()
.AddSingleton<CmsCachedIRouter>()
.AddSingleton<SelectListHelper>()
.AddSingleton<IGoogleAnalyticsScriptService,GoogleAnalyticsScriptService>()
.AddSingleton<QuaraNo.Cms.Cards.CardSettings>()
.AddSingleton<QuaraNo.Cms.Cards.CardHelper>()
.AddScoped<CmsKnownScripts>()
.AddTransient<ICmsNodeNavigationListRenderer,CmsNodeNavigationListRenderer>();
// The helpers run in this order. ConfigureServiceFromInterfaces comes last, so discovered
// extensions register after every default; with Microsoft DI, the last registration for a type
// wins when a single instance is resolved.
ConfigureServiceLocalization(services);
ConfigureServicesApplicationInfo(services);
ConfigureServicesLocking(services);
ConfigureServiceMonitoredExection(services);
ConfigureServiceMedia(services);
ConfigureServicesCms(services);
ConfigureServicesEntityHelper(services);
ConfigureServicesMvc(services);
ConfigureServiceRequests(services);
ConfigureServiceCompression(services);
ConfigureServiceHealth(services);
ConfigureServiceFromInterfaces(services);
}
public virtual void ConfigureServiceFromInterfaces(IServiceCollection services) {
// Each discovered type is created through its parameterless constructor. The `as` cast plus `?.`
// skips any instance that does not implement the interface.
var resolveTypes=TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureServices>();
if(resolveTypes != null) {
foreach(var resolveType in resolveTypes) {
(Activator.CreateInstance(resolveType) as ICmsConfigureServices)?.ConfigureServices(services);
}
}
}
public virtual void ConfigureServiceRequests(IServiceCollection services) {
// For example, a MaxRequestSize of 52428800 is used as given, while null or 0 falls back to
// 104857600.
var maxBodyLimit = CmsSettings.MaxRequestSize is long maxRequestSize && maxRequestSize > 0 ? maxRequestSize : HundertMegaByte;
// The same limit goes to multipart form reading and to Kestrel's body size, so neither one rejects
// a request the other would allow.
services.Configure<FormOptions>(options => {
options.MultipartBodyLengthLimit = maxBodyLimit;
});
services.Configure<KestrelServerOptions>(options => {
options.Limits.MaxRequestBodySize = maxBodyLimit;
});
}
public virtual void ConfigureServiceCompression(IServiceCollection services) {
// Configure checks the same flag before adding the compression middleware, so the registration and
// the middleware are enabled together.
if(CmsSettings.UseGzipCompressions) {
services.AddResponseCompression(options => {
options.Providers.Add<GzipCompressionProvider>();
});
}
}
public virtual void ConfigureServiceLocalization(IServiceCollection services) {
// The open generic registration gives each scope its own localizer for every T that is requested.
services.AddLocalization().AddScoped(typeof(ICmsStringLocalizer<>), typeof(CmsStringLocalizer<>));
}
/// <summary>
/// Returns the builder so that overrides can chain further checks onto the base registration.
/// </summary>
public virtual IHealthChecksBuilder ConfigureServiceHealth(IServiceCollection services) {
return services.AddHealthChecks();
}
public virtual void ConfigureServiceMedia(IServiceCollection services) {
services
.AddSingleton<MediaSettingsHelper>()
.AddSingleton<MimetypeSettingsHelper>()
.AddSingleton<ImageMagickSettings>()
.AddSingleton<ImageConversionHelper, ImageMagickHelper>()
.AddSingleton<MimetypeHelper>();
}
public virtual void ConfigureServiceMonitoredExection(IServiceCollection services) {
services
.AddSingleton<ICmsMonitorLogger, CmsMonitorMemoryLogger>()
.AddSingleton<ICmsMonitorExecutionService, CmsExecutionMonitoringService>()
;
}
public virtual void ConfigureServicesApplicationInfo(IServiceCollection services) {
services
.AddSingleton<CmsApplicationInfoSettings>()
.AddSingleton<CmsApplicationInfo>();
}
public virtual void ConfigureServicesLocking(IServiceCollection services) {
services.AddSingleton(typeof(ILock<,>), typeof(NativeLock<,>));
}
public virtual void ConfigureServicesMvc(IServiceCollection services) {
// This IRouter registration is also the default handler that ConfigureRouteCache uses.
var builder=services
.AddSingleton<IRouter,CmsMvcRouteHandler>()
.AddRouting()
.AddControllersWithViews(options => {
// The callback runs when MVC options are first built, not while ConfigureServicesMvc itself is
// running.
ConfigureServicesMvcOptions(services,options);
})
.AddDataAnnotationsLocalization()
.AddCmsJsonSerialization();
// Runtime Razor compilation is added only in the Development environment, so edited views
// recompile without a rebuild there.
if(Environment.IsDevelopment()) {
builder.AddRazorRuntimeCompilation();
}
// Calling AddControllers again adds one more options callback, which goes through the overridable
// ConfigureServicesAddControllersOptions hook.
services.AddControllers(options => {
ConfigureServicesAddControllersOptions(services,options);
});
}
public virtual void ConfigureServicesAddControllersOptions(IServiceCollection services,MvcOptions options) {
}
public virtual void ConfigureServicesMvcOptions(IServiceCollection services,MvcOptions options) {
options.EnableEndpointRouting=true;
// The filter is added by type, so a new instance is resolved for each request;
// CmsExceptionFilterAttribute is registered as scoped in ConfigureServicesCms.
options.Filters.Add(typeof(CmsExceptionFilterAttribute));
options.Filters.Add(new QuaraNo.Cms.Controllers.Attributes.CmsDomainAuthorizationAttribute());
// Inserting at index 0 makes this formatter the first one tried, ahead of the built-in input
// formatters.
options.InputFormatters.Insert(0,new QuaraNo.Cms.Xml.RawXmlBodyInputFormatter());
options.ModelMetadataDetailsProviders.Add(new CmsLocalizedDisplayMetadataProvider(services));
}
public virtual void ConfigureServicesEntityHelper(IServiceCollection services) {
services.AddSingleton<EntityProviderHandlerSettings>();
// The factory runs on first resolution, which ConfigureEntityHelper forces during Configure. Only
// non-Production profiles attach a logger, and both branches call RegisterGlobal on the new
// handler.
services.AddSingleton<IEntityProviderHandler>(s => {
EntityProviderHandlerSettings settings = s.GetService<EntityProviderHandlerSettings>();
CmsApplicationProfile profile = s.GetService<CmsApplicationInfo>().ApplicationProfile;
switch(profile) {
case CmsApplicationProfile.Production:
return new EntityProviderHandler(settings)
.RegisterGlobal();
default:
return new EntityProviderHandler(settings) {
Logger=s.GetService<ILogger<EntityProviderHandler>>()
}
.RegisterGlobal();
}
}
);
}
public virtual void ConfigureServicesCmsRequests(IServiceCollection services) {
services.AddRequestHelper();
services.AddScoped<CmsRequestAuthorizationContext, CmsContextRequestAuthorizationContext>();
}
public virtual void ConfigureServiceSchedular(IServiceCollection services) {
services.AddSingleton<iCmsTaskHelper,CmsTaskHelper>();
services.AddSingleton<iCmsSchedular,CmsSchedularService>();
}
public virtual void ConfigureServicesHttpContextAccessor(IServiceCollection services) {
services.AddHttpContextAccessor();
}
public virtual void ConfigureServicesMutationHandling(IServiceCollection services) {
// Mutation Handler
services.UseMutationHandler();
}
public virtual void ConfigureServicesUrlHelper(IServiceCollection services) {
services.AddSingleton<ICanonicalUrlService,CanonicalUrlService>()
.AddTransient(GetUrlHelper);
}
/// <summary>
/// Builds a transient IUrlHelper from the action context that ICmsActionContextFactory currently
/// holds. ConfigureStaticFiles resolves one from the root provider during startup.
/// </summary>
protected virtual IUrlHelper GetUrlHelper(IServiceProvider serviceProvider) {
var factory=serviceProvider.GetRequiredService<IUrlHelperFactory>();
var actionContext=serviceProvider.GetRequiredService<ICmsActionContextFactory>().ActionContext;
return factory.GetUrlHelper(actionContext);
}
public virtual void ConfigureServicesCms(IServiceCollection services) {
services
.AddSingleton<ICmsInstance,CmsInstance>()
.AddSingleton<ISessionProvider, CmsSessionProvider>()
.AddSingleton<ISessionHelper, SessionHelper>()
.AddSingleton<CmsApplicationProfileService>()
.AddSingleton<EncrypedKeyhelper>()
.AddSingleton<MaintenanceService>()
.AddSingleton<RequestDomainContainer>()
.AddSingleton<CmsDomainIconService>()
.AddSingleton<SeoHelper>()
.AddSingleton(typeof(EntityCollectionCache<>))
.AddSingleton<CmsAccountHelper>()
.AddSingleton<AccountPasswordHelper>()
.AddSingleton<RandomHelper>()
.AddSingleton<IDownloadRequestHelper,DownloadRequestHelper>()
.AddSingleton<DownloadRequestHelper>(s => {
// Makes the concrete type resolve to the same singleton as the interface. The `as` cast yields
// null if the interface is registered with a different type.
return s.GetService<IDownloadRequestHelper>() as DownloadRequestHelper;
}
)
.AddSingleton<IDownloadRequestActionService,DownloadRequestActionService>()
.AddSingleton<ICmsActivitiesService,CmsActivitiesService>()
.AddSingleton<ICmsEndpointHelper,CmsEndpointHelper>()
.AddSingleton<ApplicationLogging>()
.AddSingleton<CultureHelper>()
.AddSingleton<CmsTemporaryFileService>()
.AddSingleton<SiteStructureHelper>()
.AddSingleton<CmsMarkdownHelper>()
.AddSingleton<CmsMediaHelperFileCacheService>()
.AddSingleton<MediaHelper>()
.AddSingleton<MimetypeDetectionHelper>()
.AddSingleton<IOHelper>()
.AddSingleton<CmsIconContainer>()
.AddSingleton<CmsKeyValueStoreHelper>()
.AddSingleton<ICmsElementService,CmsElementService>()
.AddSingleton<ICmsElementTooltipHelper,CmsElementDescriptionTitleHelper>()
.AddSingleton<CmsAjaxRequestExceptionResponseHandler>()
.AddSingleton<CmsEvents>()
.AddScoped<CmsTemporaryFileContext>()
.AddScoped<CmsExceptionFilterAttribute>()
.AddTransient<UpdateHandlerThread>()
// Views
.AddTransient<IViewRenderService, ViewRenderService>()
;
// These sub-steps run after the core CMS registrations. ConfigureCmsCustom is the final, empty
// hook for subclasses.
ConfigureServicesMutationHandling(services);
ConfigureServiceSchedular(services);
ConfigureServicesCmsRequests(services);
ConfigureServicesHttpContextAccessor(services);
ConfigureServicesUrlHelper(services);
ConfigureServicesSerialization(services);
ConfigureCmsCustom(services);
}
/// <summary>
/// Logs the elapsed time in the finally block, so a duration is written whether or not the action
/// fails. A failure logs its message and is rethrown with `throw;`, which keeps the original stack.
/// A null logger or a null action is tolerated.
/// </summary>
protected virtual void MeasureDuration(ILogger logger, string label, Action action) {
var sw = Stopwatch.StartNew();
try {
action?.Invoke();
sw.Stop();
} catch(Exception ex) {
sw.Stop();
logger?.LogError("Action results in exception: {ExMessage}", ex.Message);
throw;
} finally {
logger?.LogInformation("Duration of {Label} is {WatchElapsedMilliseconds}ms", label, sw.ElapsedMilliseconds);
}
}
public virtual void Configure(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory) {
var services = app.ApplicationServices;
var cmsSettings=services.GetService<CmsSettingsHelper>();
var startupLogger=services.GetService<ILogger<CmsStartupBase>>();
// Resolving this here constructs the serialization singleton before any later step runs, even
// though the variable is never read afterwards.
var serializationHelper=services.GetService<CmsSerializationHelper>(); // !!!! Never remove this
// Throws if no entity provider handler is available, which stops startup before any middleware is
// added.
MeasureDuration(startupLogger,"ConfigureEntityHelper",() => ConfigureEntityHelper(app.ApplicationServices));
// The exception handler is added ahead of every later middleware, so it wraps all of them.
MeasureDuration(startupLogger,"ConfigureErrorPage",() => ConfigureErrorHandling(app));
// Compression is added before the static file middleware, so static responses can be compressed
// too.
if(cmsSettings.UseGzipCompressions) {
app.UseResponseCompression();
}
// Startup instances are created before ConfigureStatics copies services into static properties.
MeasureDuration(startupLogger,"ConfigureInstantiateOnStartup",() => ConfigureInstantiateOnStartup(app.ApplicationServices));
MeasureDuration(startupLogger,"ConfigureStatics",() => ConfigureStatics(services));
MeasureDuration(startupLogger,"ConfigureServiceInstances",() => ConfigureServiceInstances(services));
MeasureDuration(startupLogger,"ConfigureLogging",() => ConfigureLogging(app,env,loggerFactory));
MeasureDuration(startupLogger,"ConfigureMaintenance",() => ConfigureMaintenance(services));
// The request pipeline, in the order a request needs it.
app.UseTestConnectionMiddleware();
// Static files come before routing, so a request for a file is answered without route matching.
MeasureDuration(startupLogger,"ConfigureStaticFiles",() => ConfigureStaticFiles(app,env,loggerFactory));
// Middleware placed between UseRouting and UseEndpoints can see the endpoint that routing
// selected.
ConfigureRouting(app);
// The request helper sets the request's domain and session before localization reads their culture.
app.UseRequestHelperMiddleware();
ConfigureMiddlewareLocalization(app,env,loggerFactory);
ConfigureCors(app);
ConfigureWebsockets(app);
// The callback receives the mutation handler container so that discovered hooks can configure it.
app.UseMutationHandlerMiddleware(container => ConfigureMiddlewareMutationHandler(app,container));
// Extension middleware is added after CORS, websockets and mutation handling but before the
// endpoints.
MeasureDuration(startupLogger,"ConfigureResolveICmsConfigureMiddleware",() => ConfigureResolveICmsConfigureMiddleware(app,env,loggerFactory));
ConfigureBeforeEndpoints(app);
app.UseEndpoints(endpoints => ConfigureEndpoints(app,endpoints));
// The route cache is built after the endpoints are mapped, using the IRouter registered in
// ConfigureServicesMvc.
ConfigureRouteCache(app);
// The discovered ICmsConfigure hooks run last, after the pipeline is complete.
MeasureDuration(startupLogger,"ConfigureResolveICmsConfigure",() => ConfigureResolveICmsConfigure(app,env,loggerFactory));
}
public virtual void ConfigureErrorHandling(IApplicationBuilder app) {
var services = app.ApplicationServices;
// The Ajax response handler is added to the handler's container before UseExceptionHandler, so it
// is present for the first failure.
var container=services.GetService<ICmsExceptionHandler>().ExceptionHandlerContainer
.Add(services.GetService<CmsAjaxRequestExceptionResponseHandler>());
// AllowStatusCode404Response lets a handler that sets a 404 status keep that response instead of
// having the original exception rethrown.
app.UseExceptionHandler(new ExceptionHandlerOptions { ExceptionHandler=services.GetService<ICmsExceptionHandler>().HandleException, AllowStatusCode404Response=true });
}
protected virtual void ConfigureResolveICmsConfigure(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory) {
var serviceProvider=app.ApplicationServices;
// A type registered in DI is used from there; otherwise it is created through Activator. Unlike
// ResolveServiceType, a failure here is not caught.
var resolveTypes=TypeResolveHelper.ResolveAssignableFrom<ICmsConfigure>();
if(resolveTypes != null && resolveTypes.Any()) {
foreach(var resolveType in resolveTypes) {
((serviceProvider.GetService(resolveType) ?? Activator.CreateInstance(resolveType)) as ICmsConfigure
)?.Configure(app,env,loggerFactory);
}
}
}
protected virtual void ConfigureResolveICmsConfigureMiddleware(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory) {
var serviceProvider=app.ApplicationServices;
var logger=serviceProvider.GetService<ILogger<CmsStartupBase>>();
// Every middleware hook runs before any extender hook. A type that cannot be created is logged by
// ResolveServiceType and skipped.
foreach(var resolveType in TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureMiddleware>()) {
ResolveServiceType<ICmsConfigureMiddleware>(serviceProvider,logger,resolveType)?.ConfigureMiddleware(app,env,loggerFactory);
}
foreach(var resolveType in TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureExtenders>()) {
ResolveServiceType<ICmsConfigureExtenders>(serviceProvider,logger,resolveType)?.ConfigureExtenders(app,env,loggerFactory);
}
}
public virtual void ConfigureInstantiateOnStartup(IServiceProvider serviceProvider) {
var serviceCollection=serviceProvider.GetService<IServiceCollection>();
// Works only because the service collection was registered as a singleton. Each registered service
// type that implements ICmsInstantiateOnStartup is resolved once, so it is constructed now rather
// than on first use.
foreach(var type in serviceCollection.Where(s => s.ServiceType != null && s.ServiceType.HasInterface(typeof(ICmsInstantiateOnStartup))).Select(s => s.ServiceType)) {
serviceProvider.GetService(type);
}
}
public virtual void ConfigureMiddlewareLocalization(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory) {
var cmsSettings=app.ApplicationServices.GetService<CmsSettingsHelper>();
var cultureHelper=app.ApplicationServices.GetService<CultureHelper>();
// Define the default culture and the list of supported cultures
var defaultCulture = cultureHelper.GetCultureInfo(cmsSettings.DefaultCulture);
// Only these four cultures are supported. A culture outside this list is not accepted, and the
// default culture is used instead.
var supportedCultures = new List<CultureInfo>() {
cultureHelper.CultureNL,
cultureHelper.CultureEN,
cultureHelper.CultureDE,
cultureHelper.CultureFR
};
// Configure request localization options
var requestLocalizationOptions = app.ApplicationServices.GetService<IOptions<RequestLocalizationOptions>>().Value;
requestLocalizationOptions.SupportedCultures = supportedCultures; // Culture used for localized strings (dates, money, etc.)
requestLocalizationOptions.SupportedUICultures = supportedCultures; // UI culture (strings for translation)
// Set the default culture for requests
requestLocalizationOptions.DefaultRequestCulture = new RequestCulture(defaultCulture);
// Replaces the built-in query string, cookie and Accept-Language providers, so a request's culture
// comes only from its domain or the default.
requestLocalizationOptions
.RequestCultureProviders = new List<IRequestCultureProvider>()
{
new CustomRequestCultureProvider(GetCustomRequestCultureProvider)
};
// Apply localization middleware
app.UseRequestLocalization(requestLocalizationOptions);
}
protected virtual async Task<ProviderCultureResult> GetCustomRequestCultureProvider(HttpContext context) {
// Yielding makes the method complete asynchronously. The culture comes from the domain that the
// request helper middleware set earlier in the pipeline.
await Task.Yield();
var cultureInfo=context.GetRequestDomainOrDefaultCulture();
return new ProviderCultureResult(cultureInfo?.Name);
}
public virtual void ConfigureStaticFiles(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory) {
var serviceProvider=app.ApplicationServices;
var appInfo=serviceProvider.GetService<CmsApplicationInfo>();
// Cache-Control headers are sent only outside Development, so files served during development are
// not cached by browsers.
bool useHeaderCachingStaticFiles=!env.IsDevelopment();
var mediaHelper=serviceProvider.GetService<MediaSettingsHelper>();
// Falls back to a one-day max-age when no timeout for static files is configured.
var defaultCacheDurationInSeconds=mediaHelper.CacheTimeoutStaticFiles ?? SessionCookieIdentifierAttribute.OneDayInSeconds;
var urlHelper=serviceProvider.GetService<IUrlHelper>();
// Content turns an app-relative "~/" path into one rooted at the request path base.
var publicCachePathVirtual=urlHelper.Content(mediaHelper.CachePathPublicVirtual);
// The first middleware serves the public cache folder under its virtual request path.
app.UseStaticFiles(new StaticFileOptions{
FileProvider=new PhysicalFileProvider(appInfo.PublicCachePath),
RequestPath=new PathString(publicCachePathVirtual),
OnPrepareResponse=(ctx) => {
if (useHeaderCachingStaticFiles) {
ctx.Context.Response.Headers[HeaderNames.CacheControl] = $"public,max-age={defaultCacheDurationInSeconds}";
}
}}
);//This serves all the static files from PublicCachePath
var contentTypeProvider=new FileExtensionContentTypeProvider();
contentTypeProvider.Mappings[".mjs"] ="text/javascript"; // See: https://github.com/aspnet/AspNetCore/issues/22455
switch(appInfo.ApplicationProfile) {
case CmsApplicationProfile.Development:
contentTypeProvider.Mappings[".scss"] ="text/scss";
contentTypeProvider.Mappings[".ts"] = "text/x.typescript";
break; }
app.UseStaticFiles(new StaticFileOptions {
OnPrepareResponse=(ctx) => {
if (useHeaderCachingStaticFiles) {
ctx.Context.Response.Headers[HeaderNames.CacheControl] = $"public,max-age={defaultCacheDurationInSeconds}";
}
},ContentTypeProvider=contentTypeProvider}); //This serves the wwwroot folder in the published app
}
public virtual void ConfigureRouting(IApplicationBuilder app) {
app.UseRouting();
}
public virtual void ConfigureCors(IApplicationBuilder app) {
}
public virtual void ConfigureWebsockets(IApplicationBuilder builder) {
}
public virtual void ConfigureBeforeEndpoints(IApplicationBuilder app) {
}
public virtual void ConfigureEndpoints(IApplicationBuilder app,IEndpointRouteBuilder endpoints) {
// Maps attribute-routed controllers first, then the conventional default route.
endpoints.MapControllers();
endpoints.MapControllerRoute(
name: DefaultRouteName,
pattern: DefaultRouteControllerActionId);
var cmsSettings=app.ApplicationServices.GetService<CmsSettingsHelper>();
var mapHealthChecks=cmsSettings.MapHealthChecks;
// The health check endpoint is mapped only when a path is set. RequireHost defaults to localhost,
// so requests with any other Host header do not match it.
if(mapHealthChecks !=null && !string.IsNullOrEmpty(mapHealthChecks)) {
endpoints.MapHealthChecks(mapHealthChecks).RequireHost(cmsSettings?.MapHealthRequiredHost ?? "localhost");
}
}
public virtual void ConfigureRouteCache(IApplicationBuilder app) {
var routeCache=app.ApplicationServices.GetService<CmsCachedIRouter>();
// A separate RouteBuilder, outside endpoint routing, whose default handler is the registered
// IRouter.
var routeBuilder=new RouteBuilder(app) {
DefaultHandler=app.ApplicationServices.GetRequiredService<IRouter>()
};
routeBuilder.MapRoute(
name: DefaultRouteName,
template: DefaultRouteControllerActionId);
// Only the first route is kept. With one MapRoute call, that is the default route.
routeCache.Router=routeBuilder.Routes.FirstOrDefault();
}
public virtual void ConfigureServiceInstances(IServiceProvider serviceProvider) {
// For each type implementing ICmsServiceInstance, every public static writable property is set
// from the provider by its property type; a type that is not registered leaves the property null.
var serviceTypes=Types.FindTypesWithInterface(typeof(ICmsServiceInstance));
foreach(var serviceType in serviceTypes) {
foreach(var prop in serviceType.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.CanWrite)) {
prop.SetValue(null,serviceProvider.GetService(prop.PropertyType));
}
}
}
public virtual void ConfigureServicesSerialization(IServiceCollection services) {
services
.AddSingleton<CmsSerializationHelper>()
.AddSingleton<CmsJsonNetSerializationHelper>()
.AddSingleton<SystemTextJsonSerializationHelper>()
;
}
public virtual void ConfigureCmsCustom(IServiceCollection services) {
}
public virtual void ConfigureStatics(IServiceProvider serviceProvider) {
var logger=serviceProvider.GetService<ILogger<CmsStartupBase>>();
// Each assignment of a service into a static property is timed on its own under its label.
MeasureDuration(logger,"ConfigureStatics.EncrypedKeyhelper",() => QuaraNo.Cms.Common.EncryptedSerializer.Encryption=serviceProvider.GetRequiredService<EncrypedKeyhelper>());
MeasureDuration(logger,"ConfigureStatics.MediaHelper",() => QuaraNo.Cms.Mimetype.FileInfoExtension.MediaHelper=serviceProvider.GetRequiredService<MediaHelper>());
MeasureDuration(logger,"ConfigureStatics.MimetypeDetectionHelper",() => QuaraNo.Cms.Mimetype.FileInfoExtension.MimetypeDetectionHelper=serviceProvider.GetRequiredService<MimetypeDetectionHelper>());
MeasureDuration(logger,"ConfigureStatics.CmsApplicationInfo",() => QuaraNo.Cms.Common.CmsApplicationInfo.Instance=serviceProvider.GetRequiredService<CmsApplicationInfo>());
MeasureDuration(logger,"ConfigureStatics.MediaHelper",() => QuaraNo.Cms.Media.MediaHelper.Instance=serviceProvider.GetRequiredService<MediaHelper>());
MeasureDuration(logger,"ConfigureStatics.MimetypeHelper",() => QuaraNo.Cms.Media.MimetypeHelper.Instance=serviceProvider.GetRequiredService<MimetypeHelper>());
}
public virtual void ConfigureMaintenance(IServiceProvider serviceProvider) {
var logger=serviceProvider.GetService<ILogger<CmsStartupBase>>();
var cmsEvents = serviceProvider.GetService<CmsEvents>();
// Handlers are invoked in subscription order. Each lambda resolves its service from the request
// context when maintenance runs, not when it subscribes.
cmsEvents.OnMaintenanceRun+=TempFileInfoActivity.CleanUpTempFiles;
cmsEvents.OnMaintenanceRun+=(requestContext) => {
requestContext.GetService<ApplicationLogging>().CleanupLogs(requestContext);
};
cmsEvents.OnMaintenanceRun+=(requestContext) => {
requestContext.GetService<ICmsActivitiesService>().CleanupActivities(requestContext);
};
cmsEvents.OnMaintenanceRun+=(requestContext) => {
requestContext.GetService<IDownloadRequestHelper>().Cleanup();
};
cmsEvents.OnMaintenanceRun+=(requestContext) => {
requestContext.GetService<CmsMediaHelperFileCacheService>().Maintenance(requestContext);
};
cmsEvents.OnMaintenanceRun+=(requestContext) => {
requestContext.GetService<QuaraNo.Cms.Cards.CardHelper>().Cleanup(requestContext);
};
// Discovered maintenance hooks may add more handlers after the built-in ones.
var resolveTypes=TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureMaintenance>();
if(resolveTypes != null && !resolveTypes.IsEmpty()) {
foreach(var resolveType in resolveTypes) {
var configureMaintenance=ResolveServiceType<ICmsConfigureMaintenance>(serviceProvider,logger,resolveType);
configureMaintenance?.ConfigureMaintenance(serviceProvider);
}
}
}
/// <summary>
/// Prefers a DI registration and falls back to Activator. Any failure, including an invalid cast,
/// is logged and default(T) is returned, so callers skip the type through `?.`.
/// </summary>
protected virtual T ResolveServiceType<T>(IServiceProvider serviceProvider,ILogger logger,Type serviceType) {
try {
return (T)(serviceProvider.GetService(serviceType) ?? Activator.CreateInstance(serviceType));
}
catch(Exception ex) {
logger?.LogError(ex,ex.Message);
}
return default(T);
}
public virtual void ConfigureMiddlewareMutationHandler(IApplicationBuilder app,MutationHandlerContainer container) {
var serviceProvider=app.ApplicationServices;
var logger=serviceProvider.GetService<ILogger<CmsStartupBase>>();
var resolveTypes=TypeResolveHelper.ResolveAssignableFrom<ICmsConfigureMiddlewareMutationHandler>();
if(!resolveTypes.IsEmpty()) {
foreach(var resolveType in resolveTypes) {
// Each hook is timed on its own under a label that includes the type name.
MeasureDuration(logger,$"ConfigureMiddlewareMutationHandler.{resolveType.Name}",() => {
var configureMiddlewareMutationHandler=ResolveServiceType<ICmsConfigureMiddlewareMutationHandler>(serviceProvider,logger,resolveType);
configureMiddlewareMutationHandler?.ConfigureMiddlewareMutationHandler(app,container);
});
}
}
}
public virtual void ConfigureLogging(IApplicationBuilder app,IWebHostEnvironment env,ILoggerFactory loggerFactory) {
}
public virtual void ConfigureEntityHelper(IServiceProvider serviceProvider) {
// Resolving the handler also runs its factory, which calls RegisterGlobal. A null result means no
// handler is registered, and startup stops here.
var entityProviderHandler=serviceProvider.GetService<IEntityProviderHandler>();
if(entityProviderHandler == null) {
throw new DBProviderHandlerNotAvailableException();
}
}
}
}
