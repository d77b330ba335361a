using System.Net;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Common.Maintenance;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Requests;
using QuaraNo.Orm.Entities;
using Xunit;

namespace QuaraNo.Cms.Tests.Host;

/// <summary>Jobs a visitor's request reaches through the joined pipeline and a site controller.</summary>
[Collection("Host")]
public class HostRequestTests(HostFixture host)
{
    async Task<HttpResponseMessage> Send(string path, string cookies = null, bool ajax = false, string token = null)
    {
        // An AJAX call of this framework is a POST with X-Requested-With and a Referer on the same host.
        var request = new HttpRequestMessage(ajax ? HttpMethod.Post : HttpMethod.Get, path);
        if (cookies != null) request.Headers.Add("Cookie", cookies);
        if (ajax) { request.Headers.Add("X-Requested-With", "XMLHttpRequest"); request.Headers.Referrer = new Uri("http://localhost/"); }
        if (token != null) request.Headers.Add("request-token", token);
        return await host.Client().SendAsync(request);
    }

    static string Cookies(HttpResponseMessage response) =>
        string.Join("; ", response.Headers.TryGetValues("Set-Cookie", out var values) ? values.Select(v => v.Split(';')[0]) : []);

    // J5: Domain of a request: the request helper middleware finds a domain and DNS entry for the host (a mock-up on an empty database)
    [Fact]
    public async Task FindsTheDomainOfTheRequest()
    {
        Assert.Equal("True|True|True", await host.Client().GetStringAsync("/test/context"));
        // the forwarding headers count only from a proxy on this machine, whose address is the last one
        var http = new Microsoft.AspNetCore.Http.DefaultHttpContext();
        http.Request.Headers["X-Forwarded-For"] = "10.0.0.1, 198.51.100.7";
        http.Connection.RemoteIpAddress = IPAddress.Parse("203.0.113.9");
        Assert.Equal(("203.0.113.9", false), (http.Request.RemoteIPAddres().address.ToString(), http.Request.RemoteIPAddres().behindProxy));
        http.Connection.RemoteIpAddress = IPAddress.Loopback;
        Assert.Equal(("198.51.100.7", true), (http.Request.RemoteIPAddres().address.ToString(), http.Request.RemoteIPAddres().behindProxy));
    }

    // J6: Culture: the request culture from the domain is set on the thread and in the request-culture feature; display names
    // follow the culture of each lookup
    [Fact]
    public async Task AppliesTheRequestCulture()
    {
        var parts = (await host.Client().GetStringAsync("/test/culture")).Split('|');
        Assert.Contains(parts[0], new[] { "nl-NL", "en-GB", "en-US", "de-DE", "fr-FR" });
        Assert.Equal(parts[0], parts[1]);

        var metadata = host.Get<Microsoft.AspNetCore.Mvc.ModelBinding.IModelMetadataProvider>();
        string DisplayName(string culture, string property)
        {
            System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            return metadata.GetMetadataForProperties(typeof(LocalizedModel)).Single(p => p.PropertyName == property).DisplayName;
        }
        Assert.Equal(("Uw naam", "Ihr Name", "Close"), (DisplayName("nl-NL", "Name"), DisplayName("de-DE", "Name"), DisplayName("en-GB", "Button")));
    }

    // J7: Visitor session: the session row made in one request is found through its cookie in the next ones, where a value
    // pushed is pulled again; the maintenance clean-up of old sessions removes the row and so ends the session
    [Fact]
    public async Task KeepsTheVisitorSession()
    {
        var start = await Send("/test/sessionstart");
        var id = uint.Parse(await start.Content.ReadAsStringAsync());
        var cookies = Cookies(start);
        Assert.Contains("httponly", start.Headers.GetValues("Set-Cookie").Single(c => c.StartsWith(cookies.Split('=')[0] + "=")).ToLowerInvariant());
        await Send("/test/push?value=j7", cookies);
        Assert.Equal("j7", await (await Send("/test/pull", cookies)).Content.ReadAsStringAsync());

        using (var entityHelper = EntityHelper.Create())
        {
            var row = entityHelper.FetchEntity<SessionEntity>(SessionFields.Id == id);
            row.DateModified = DateTime.Now.AddDays(-host.Get<MaintenanceSettings>().DaysCleanupSessions - 1);
            row.Save(entityHelper);
        }
        using (var scope = host.App.Services.CreateScope())
        using (var background = scope.CreateLocalRequestSystemAccountContext())
            host.Get<ISessionProvider>().CleanupSessions(background);
        Assert.Equal("none", await (await Send("/test/pull", cookies)).Content.ReadAsStringAsync());
    }

    // J8: A model kept in an encrypted cookie is read back from that cookie
    [Fact]
    public async Task KeepsAModelInACookie()
    {
        var set = await Send("/test/cookieset?value=j8.plain%20model");
        Assert.DoesNotContain("j8.plain model", Cookies(set).Split('=', 2)[1]);
        Assert.Equal("j8.plain model", await (await Send("/test/cookieget", Cookies(set))).Content.ReadAsStringAsync());
    }

    // J17: View helper and assets: a view asks for a known script (with the one it rests on), a module and the site's view-helper
    // plug-in value; the page renders them as tags with the runtime hash
    [Fact]
    public async Task RendersTheAssetsOfAView()
    {
        var views = Directory.CreateDirectory(Path.Combine(host.Root, "Views", "HostTest")).FullName;
        File.WriteAllText(Path.Combine(views, "Assets.cshtml"), """
            @using QuaraNo.Cms.Html
            @inject QuaraNo.Cms.CmsViewHelper ViewHelper
            @{ Html.RequiresScript(QuaraNo.Cms.eClientScript.LitePicker); Html.RegisterModule("~/js/site.mjs"); }
            <link rel="icon" href="@Url.Content(ViewHelper.Favicon)" />
            @Html.RenderStyleSheet(ViewHelper.RequestContext, Url)
            @Html.RenderScripts()
            @Html.RenderModules()
            """);
        var page = await host.Client().GetStringAsync("/test/assets");
        var v = "?v=" + host.Get<CmsApplicationInfo>().RuntimeHash;
        Assert.Contains("href=\"/site.ico\"", page);
        Assert.Contains($"<link type=\"text/css\" rel=\"stylesheet\" href=\"/lib/litepicker/litepicker.css{v}\" />", page);
        Assert.Contains($"<script type=\"text/javascript\" src=\"/lib/dayjs/dayjs.min.js{v}\"></script>\n<script type=\"text/javascript\" src=\"/lib/litepicker/litepicker.js{v}\"></script>", page);
        Assert.Contains($"<script type=\"module\" src=\"/js/site.mjs{v}\"></script>", page);
    }

    // J41: Public cache-busting copies: a private media file gets a public copy served from the cache path, and a changed file
    // gets a new address
    [Fact]
    public async Task ServesPublicCopiesOfMedia()
    {
        var file = Path.Combine(Directory.CreateDirectory(host.Get<CmsApplicationInfo>().MediaPath).FullName, "j41.txt");
        async Task<string> Publish(string text, DateTime written)
        {
            File.WriteAllText(file, text);
            File.SetLastWriteTime(file, written);
            return await host.Client().GetStringAsync("/test/copy?name=j41.txt");
        }
        var first = await Publish("first", new DateTime(2024, 1, 1, 10, 0, 0));
        var second = await Publish("second", new DateTime(2024, 1, 1, 22, 0, 0));
        Assert.StartsWith("/cache/", first);
        Assert.NotEqual(first, second);
        Assert.Equal("first", await host.Client().GetStringAsync(first));
        Assert.Equal("second", await host.Client().GetStringAsync(second));
    }

    // J9: Request token: [SessionRequestValidator] passes with a token from the same session and refuses a call without one
    [Fact]
    public async Task ChecksTheRequestToken()
    {
        var push = await Send("/test/sessionstart");
        var cookies = Cookies(push);
        var token = await (await Send("/test/token", cookies)).Content.ReadAsStringAsync();
        Assert.Equal("ok", await (await Send("/test/validated", cookies, true, token)).Content.ReadAsStringAsync());
        Assert.NotEqual(HttpStatusCode.OK, (await Send("/test/validated", cookies, true)).StatusCode);
    }

    // J13: Authorization: [AuthorizationRequired] refuses a visitor without a signed-in account
    [Fact]
    public async Task RefusesAnAnonymousVisitor()
    {
        var response = await Send("/test/authorized", ajax: true);
        Assert.True(response.StatusCode is HttpStatusCode.Unauthorized or HttpStatusCode.Forbidden, response.StatusCode.ToString());
    }

    // J14: Cookie consent: the accept-cookie service writes its cookie and the per-request model reads it back
    [Fact]
    public async Task KeepsTheCookieConsent()
    {
        var accepted = await Send("/test/acceptcookies");
        Assert.Equal("True|True|True", await (await Send("/test/cookiesettings", Cookies(accepted))).Content.ReadAsStringAsync());
        // a visitor who declines: the model of the same request and the cookie read back agree
        var declined = await Send("/test/acceptcookies?accepted=false");
        Assert.Equal("True|False|True", await declined.Content.ReadAsStringAsync());
        Assert.Equal("True|False|True", await (await Send("/test/cookiesettings", Cookies(declined))).Content.ReadAsStringAsync());
    }

    // J26: Content-Security-Policy: the header comes from the application policy, and a change for one request stays in that request
    [Fact]
    public async Task SendsThePolicyOfTheRequest()
    {
        string Header(HttpResponseMessage r) => string.Join("", r.Headers.GetValues("Content-Security-Policy"));
        Assert.DoesNotContain("unsafe-eval", Header(await Send("/test/csp?strict=true")));
        Assert.Contains("unsafe-eval", Header(await Send("/test/csp?strict=false")));
    }

    // J27: Request filters: [AjaxRequest] lets an AJAX call through and refuses a plain one
    [Fact]
    public async Task FiltersOnAjaxRequests()
    {
        Assert.Equal("ajax", await (await Send("/test/ajaxonly", ajax: true)).Content.ReadAsStringAsync());
        Assert.NotEqual(HttpStatusCode.OK, (await Send("/test/ajaxonly")).StatusCode);
    }

    // J29: Errors: the exception filter answers an AJAX request with the JSON envelope and the exception's status,
    // the exception handler a plain one
    [Fact]
    public async Task AnswersErrorsWithTheEnvelope()
    {
        var response = await Send("/test/fails", ajax: true);
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        Assert.StartsWith("application/json", response.Content.Headers.ContentType?.MediaType);
        Assert.Contains("\"The page could not be found.\"", await response.Content.ReadAsStringAsync());
        // a plain request gets the exception handler's page with the same status
        response = await Send("/test/fails");
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        Assert.StartsWith("<h1>", await response.Content.ReadAsStringAsync());
    }

    // J30: Base controller: JSON envelope of a response; an element's error fails it
    [Fact]
    public async Task AnswersWithTheJsonEnvelope()
    {
        async Task<Newtonsoft.Json.Linq.JObject> Envelope(bool fail) => Newtonsoft.Json.Linq.JObject.Parse(await (await Send("/test/envelope?fail=" + fail)).Content.ReadAsStringAsync());
        var ok = await Envelope(false);
        Assert.Equal((true, "j30"), ((bool)ok["Succes"], (string)ok["Data"]));
        var failed = await Envelope(true);
        Assert.Equal((false, "j30 error", "Name"), ((bool)failed["Succes"], (string)failed["Error"], (string)failed["Errors"][0]["Element"]));
    }

    // J45: Download by key: a download added under a key is served by the base controller's download handler; an unknown key answers 400
    [Fact]
    public async Task DownloadsByKey()
    {
        var key = await (await Send("/test/downloadadd")).Content.ReadAsStringAsync();
        Assert.Equal("download", await (await Send("/test/downloadget?key=" + Uri.EscapeDataString(key))).Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.BadRequest, (await Send("/test/downloadget?key=unknown")).StatusCode);
    }
}
