using System.Net;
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
    }

    // J6: Culture: the request culture from the domain is set on the thread and in the request-culture feature
    [Fact]
    public async Task AppliesTheRequestCulture()
    {
        var parts = (await host.Client().GetStringAsync("/test/culture")).Split('|');
        Assert.Contains(parts[0], new[] { "nl-NL", "en-GB", "en-US", "de-DE", "fr-FR" });
        Assert.Equal(parts[0], parts[1]);
    }

    // J8: A model kept in an encrypted cookie is read back from that cookie
    [Fact]
    public async Task KeepsAModelInACookie()
    {
        var set = await Send("/test/cookieset?value=j8");
        Assert.DoesNotContain("j8", Cookies(set).Split('=', 2)[1]);
        Assert.Equal("j8", await (await Send("/test/cookieget", Cookies(set))).Content.ReadAsStringAsync());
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

    // J29: Errors: the exception filter answers an AJAX request with the JSON envelope and the exception's status
    [Fact]
    public async Task AnswersErrorsWithTheEnvelope()
    {
        var response = await Send("/test/fails", ajax: true);
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        Assert.StartsWith("application/json", response.Content.Headers.ContentType?.MediaType);
    }

    // J30: Base controller: JSON envelope of a response
    [Fact]
    public async Task AnswersWithTheJsonEnvelope()
    {
        Assert.Contains("j30", await (await Send("/test/envelope")).Content.ReadAsStringAsync());
    }

    // J45: Download by key: a download added under a key is served by the base controller's download handler
    [Fact]
    public async Task DownloadsByKey()
    {
        var key = await (await Send("/test/downloadadd")).Content.ReadAsStringAsync();
        Assert.Equal("download", await (await Send("/test/downloadget?key=" + Uri.EscapeDataString(key))).Content.ReadAsStringAsync());
    }
}
