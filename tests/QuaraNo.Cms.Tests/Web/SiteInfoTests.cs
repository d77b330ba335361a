/*
 * Tests portal and site-description features against the shared test site. A real controller
 * action carries the attributes under test. Two small fakes let a test swap single services: one
 * provider answers chosen types before falling back to the scope, and one portal service records
 * what it is given. The tests check that the portal node attribute reports itself through the
 * request context's services, that icon class lookup works, that the cached country list handles
 * start and end dates, and that the endpoint description lists actions and registered URLs.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.EndPoints;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Iso3166;
using QuaraNo.Cms.Portal;
using QuaraNo.Cms.Requests;
using QuaraNo.Cms.Session;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Web;

/// <summary>
/// The description test finds this action by reflection as "SiteInfo/Overview". Its attributes
/// supply the expected flags: AjaxRequest and SessionRequestValidator true, and no debug or beta
/// marker.
/// </summary>
public class SiteInfoController : Controller
{
    [AjaxRequest, SessionRequestValidator, PortalNode(Name = "Overview", Group = CmsPageGroup.Cms, Tabgroup = "site")]
    public IActionResult Overview() => Ok();
}

[Collection("Site")]
public class SiteInfoTests(TestSite site)
{
    /// <summary>
    /// Asks extra first and uses the inner provider only when extra returns null. A test can
    /// override one service type and leave all others to the scope.
    /// </summary>
    class Services(IServiceProvider inner, Func<Type, object> extra) : IServiceProvider
    {
        public object GetService(Type type) => extra(type) ?? inner.GetService(type);
    }
    /// <summary>
    /// Records the attribute passed to SetMatchRequest, so the test can check which attribute
    /// reported itself. It has no node container.
    /// </summary>
    class PortalService : ICmsPortalNodeService
    {
        public ICmsPortalNodeAttribute Matched;
        public PortalNodes NodeContainer => null;
        public void SetMatchRequest(CmsRequestContext requestContext, ICmsPortalNodeAttribute attribute) => Matched = attribute;
    }

    // J35: [PortalNode] hands itself to the site's portal node service (and is a no-op without one); icons map to css classes
    [Fact]
    public void PortalNodeAttributeAndIcons()
    {
        using var scope = site.Scope(out var background);
        var portal = new PortalService();
        var stack = scope.ServiceProvider.GetRequiredService<CmsRequestContextStack>();
        // The request context's own services return the recording fake for ICmsPortalNodeService.
        // The attribute can only reach the fake through this request context.
        using var rc = new LocalRequestContext(new Services(scope.ServiceProvider, t => t == typeof(ICmsPortalNodeService) ? portal : null), stack, site.Domain, site.Dns, null);
        var attribute = typeof(SiteInfoController).GetMethod("Overview").GetCustomAttributes(false).OfType<PortalNodeAttribute>().Single();
        // Builds the minimal ActionExecutingContext the filter needs. The only meaningful part is
        // the HttpContext's RequestServices, which is where the attribute looks up its services.
        ActionExecutingContext Executing(IServiceProvider services) => new(new ActionContext(new DefaultHttpContext { RequestServices = services }, new(), new ActionDescriptor()), [], new Dictionary<string, object>(), null);

        // Here the request services resolve CmsRequestContext to the context above. The
        // attribute's call then lands on the fake portal service.
        attribute.OnActionExecuting(Executing(new Services(scope.ServiceProvider, t => t == typeof(CmsRequestContext) ? rc : null)));
        Assert.Same(attribute, portal.Matched);
        Assert.Equal(("Overview", CmsPageGroup.Cms, "site"), (portal.Matched.Name, portal.Matched.Group, portal.Matched.Tabgroup));
        // With the plain scope services and no override, the call only has to complete without
        // throwing.
        attribute.OnActionExecuting(Executing(scope.ServiceProvider));

        var icons = site.Services.GetRequiredService<CmsIconContainer>();
        Assert.Equal("icon-right-open", icons.GetClassName((int)FancyButtonIcon.ArrowRight));
        Assert.Equal("icon-right-open", icons.GetClassName<FancyButtonIcon>((int)FancyButtonIcon.ArrowRight));
        // FancyButtonIcon is already registered with the container, so registering it again must
        // fail. Assert.Throws requires exactly Exception, not a derived type.
        Assert.Throws<Exception>(() => icons.Register(typeof(FancyButtonIcon), 0));
    }

    // J36: the country list is sorted by name, knows which countries are active now and finds the Netherlands
    [Fact]
    public void Iso3166Countries()
    {
        using var scope = site.Scope(out _);
        // Seeds three countries with dates relative to now. NL and BE started 1000 days ago and
        // have no end. DD ran from 20000 to 10000 days ago, so it has ended.
        using (var eh = EntityHelper.Create())
            foreach (var (cc, nl, start, end) in new[] { ("NL", "Nederland", -1000, (int?)null), ("BE", "België", -1000, null), ("DD", "Duitse Democratische Republiek", -20000, -10000) })
                new Iso3166Entity { CC2 = cc, Nl = nl, DateStart = DateTime.Now.AddDays(start), DateEnd = end == null ? null : DateTime.Now.AddDays(end.Value), DateModified = DateTime.Now }.Save(eh);
        var countries = site.Services.GetRequiredService<Iso3166CacheHelper>();
        // Current includes the ended DD and is ordered by Dutch name.
        Assert.Equal(["België", "Duitse Democratische Republiek", "Nederland"], countries.Current.Select(c => c.Name));
        // CurrentActive drops DD because its end date has passed.
        Assert.Equal(["BE", "NL"], countries.CurrentActive.Select(c => c.CC2));
        Assert.Equal("Nederland", countries.Nederland.Name);
        // Current[0] is België, so a lookup by its id must return BE.
        Assert.Equal("BE", countries.FindById(countries.Current[0].Id.Value).CC2);
    }

    // J37: the site description lists the controller actions with their request constraints, plus what the site registers
    [Fact]
    public void SiteEndpointDescription()
    {
        ViewPartsTests.AddSiteParts(site);
        using var scope = site.Online("/", out var rc);
        var endpoints = site.Services.GetRequiredService<ICmsEndpointHelper>();
        // The callback adds a URL to every description model it builds. This shows that registered
        // extras appear next to the discovered actions.
        endpoints.Register((model, _, _) => model.Urls.Add(new SiteDescriptionUrlModel { Title = "sitemap", Url = "/sitemap.xml" }));
        var description = endpoints.GetEndpoints(rc, scope.ServiceProvider.GetRequiredService<IUrlHelper>());
        var overview = description.Urls.Single(u => u.Title == "SiteInfo/Overview");
        // The tuple checks the source and the three request-constraint flags that the endpoint
        // helper reads from the action's attributes.
        Assert.Equal((SiteDescriptionUrlSource.Action, true, true, false), (overview.Source, overview.AjaxRequest, overview.SessionRequestValidator, overview.DebugOrBeta));
        Assert.Contains(description.Urls, u => u.Url == "/sitemap.xml");
        var service = site.Services.GetRequiredService<CmsService>();
        Assert.Contains("/Views/Rows/Edit.cshtml", service.GetViews());
        Assert.Contains(service.GetActions(scope.ServiceProvider), u => u.Title == "SiteInfo/Overview");
    }
}
