/*
 * Checks the test site's SEO output inside live request scopes. It covers how the keywords meta
 * tag is limited in length and escaped, the Open Graph data and merged header title for the About
 * page, the JSON-LD site info blocks, and Google Analytics script output that depends on consent.
 * Each test opens its scope with site.Online and renders through site.Html. The consent test
 * carries the cookies from its first request into its second.
 */
using QuaraNo.Cms.Cookies.AcceptCookie;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Nodes;
using QuaraNo.Cms.OpenGraph;
using QuaraNo.Cms.Seo;
using Xunit;

namespace QuaraNo.Cms.Tests.Web;

[Collection("Site")]
public class SeoTests(TestSite site)
{
    // J24: keywords capped at 155 characters, Open Graph data of a page, merged titles, JSON-LD site info from the site owner
    [Fact]
    public void KeywordsOpenGraphTitlesAndJsonLd()
    {
        using var scope = site.Online("/about", out var rc);
        var html = site.Html(scope, new object());
        // Traced without escaping, 140 'a's plus ",b&c" is 144 characters, and adding
        // ",dddddddddddd" would reach 157, which is over 155. The assertion also needs "f" to be
        // absent, although it would fit. So the first list stops at the first keyword that
        // overflows, and the second list's "e" is then appended.
        var keywords = html.MetaTagKeywords([new string('a', 140), "b&c", "dddddddddddd", "f"], ["e"]).ToString();
        // The closing quote in the expected text proves that nothing follows "e" inside the
        // content attribute.
        Assert.Contains(new string('a', 140) + ",b&amp;c,e\"", keywords);

        var model = site.Services.GetRequiredService<SiteStructureHelper>().Container().NodeById(site.About.Id).GetViewNodeModel(rc);
        var graph = rc.GetGraphModel(model);
        Assert.Equal(("About us", "article", "https://www.test.local/about"), (graph.Title, graph.Type, graph.Url));

        var seo = site.Services.GetRequiredService<SeoHelper>();
        Assert.Equal("About us | Test BV", seo.MergeTitleForHeader(" | ", model.PageTitle, null, "", "Test\\sBV"));

        var ld = html.SiteInfoLdJson().ToString();
        // Splitting on the script opening tag and subtracting one counts its occurrences, so
        // exactly two ld+json blocks must be rendered.
        Assert.Equal(2, ld.Split("<script type=\"application/ld+json\">").Length - 1);
        Assert.Contains("\"Test BV\"", ld);
        Assert.Contains("https://www.test.local/search?q={search_term_string}", ld);
        Assert.Contains("Utrecht", ld);
    }

    // J25: the gtag script follows the visitor's consent (outside Production it only says what it would do)
    [Fact]
    public void GoogleAnalyticsFollowsConsent()
    {
        string cookie;
        using (var scope = site.Online("/", out var rc))
        {
            Assert.Contains("loading has been disable", site.Html(scope, new object()).GoogleAnalyticsTrackingCode().ToString());
            rc.GetService<ICmsAcceptCookieService>().SetAcceptCookiesCookie(rc, true, true, false);
            // Only the name=value part before the first ';' of each Set-Cookie header is kept.
            // Joining these with "; " builds a Cookie header that the second request sends as the
            // visitor's stored consent.
            cookie = string.Join("; ", ((CmsOnlineRequestContext)rc).Context.Response.Headers.SetCookie.Select(c => c.Split(';')[0]));
        }
        using (var scope = site.Online("/", out var rc, cookie))
        {
            var script = site.Html(scope, new object()).GoogleAnalyticsTrackingCode().ToString();
            Assert.Contains("// ga-disable should be set", script);
            Assert.Contains("// in production, script load should be here", script);
            Assert.Contains("// ga call should be anonymized", script);
        }
    }
}
