// ReSharper disable once CheckNamespace

using QuaraNo.Cms.Common;
using QuaraNo.Cms.Requests;
using QuaraNo.Cms.Cookies.AcceptCookie;
using System.Text;

namespace QuaraNo.Cms.Html;

public class GoogleAnalyticsScriptService : IGoogleAnalyticsScriptService
{
    /// <summary>
    /// Supplies ApplicationProfile, which decides whether real tracking tags or only placeholder
    /// JavaScript comments are emitted.
    /// </summary>
    public readonly CmsApplicationInfo CmsApplicationInfo;

    public GoogleAnalyticsScriptService(CmsApplicationInfo cmsApplicationInfo)
    {
        CmsApplicationInfo = cmsApplicationInfo;
    }

    public string RenderLoadScript(CmsRequestContext requestContext, SiteOwnerModel? siteOwner)
    {
        // Nothing is rendered without a site owner or GA IDs. IDs that Slim leaves empty are
        // dropped, so a list of only blank IDs also yields an empty string.
        if (siteOwner == null || siteOwner.GoogleAnalyticsIDs.IsEmpty()) return string.Empty;
        List<string> gaAccounts = siteOwner.GoogleAnalyticsIDs.Select(g => g.Slim()).Where(g => !string.IsNullOrEmpty(g)).ToList();
        if (gaAccounts.IsEmpty()) return string.Empty;
        CmsAcceptCookieModel acceptCookie = requestContext.CookieSettings();

        // Consent flags count only once a consent choice has been stored. With Set false both stay
        // false, and only GAAllowRenderAnonymous can enable loading.
        bool hasAcceptCookie = acceptCookie.Set && acceptCookie.HasAcceptCookie;
        bool isAnalyticsDisabled = acceptCookie.Set && acceptCookie.DisableAnalytics;
        bool allowAnonymous = siteOwner.GAAllowRenderAnonymous == true; // when cookies are not accepted or only allow anynomose cookies

        StringBuilder globalSiteTagSb = new StringBuilder();
        // Before any choice, anonymize when anonymous rendering is allowed; after a choice,
        // anonymize exactly when analytics was disabled. Example: accepted with analytics disabled
        // gives Set true and DisableAnalytics true, so shouldAnonymize is true and each config
        // line gets anonymize_ip.
        bool shouldAnonymize = (acceptCookie.Set ? false : allowAnonymous) || (acceptCookie.Set ? acceptCookie.DisableAnalytics : false);
        switch (CmsApplicationInfo.ApplicationProfile)
        {
            case CmsApplicationProfile.Production:
                if (hasAcceptCookie || allowAnonymous)
                {
                    // The gtag loader is fetched once, keyed by the first ID. Every ID then gets
                    // its own config line and a page_view routed to it through send_to.
                    globalSiteTagSb
                        .Append($"<script async src=\"https://www.googletagmanager.com/gtag/js?id={gaAccounts.First()}\"></script>\n")
                        .Append("<script type=\"text/javascript\"><!--\n");
                    globalSiteTagSb
                        .Append("  window.dataLayer = window.dataLayer || [];\n")
                        .Append("  function gtag(){dataLayer.push(arguments);}\n")
                        .Append("  gtag('js', new Date());\n");
                    foreach (string ga in gaAccounts)
                        if (shouldAnonymize || isAnalyticsDisabled)
                            globalSiteTagSb.Append($"  gtag('config', '{ga}', {{ 'anonymize_ip': true }});\n");
                        else
                            globalSiteTagSb.Append($"  gtag('config', '{ga}');\n");
                    foreach (string ga in gaAccounts)
                        globalSiteTagSb.Append($"  gtag('event', 'page_view', {{ 'send_to': '{ga}' }});\n");
                    globalSiteTagSb.Append("--></script>\n");
                }
                else
                {
                    globalSiteTagSb
                        .Append("<script type=\"text/javascript\"><!--\n")
                        .Append("// Google analytics loading has been disable. Enable allow anonymous if GA settings are set to anonymous and no sharing of user data\n")
                        .Append("--></script>\n");
                }

                break;
            default:
                
                // Outside production only JavaScript comments are written. They mirror the
                // production decisions so the outcome can be read in the page source without
                // loading any Google script.
                globalSiteTagSb.Append("<script type=\"text/javascript\"><!--\n");
                if (hasAcceptCookie || allowAnonymous)
                {
                    if (isAnalyticsDisabled) globalSiteTagSb.Append("// ga-disable should be set\n");

                    globalSiteTagSb.Append("// in production, script load should be here\n");
                    if (shouldAnonymize) globalSiteTagSb.Append("// ga call should be anonymized\n");
                    globalSiteTagSb.Append("// in production, send pageview should happen here\n");
                }
                else
                {
                    globalSiteTagSb.Append("// Google analytics loading has been disable. Enable allow anonymous if GA settings are set to anonymous and no sharing of user data");
                }

                globalSiteTagSb.Append("--></script>\n");
                break;
        }

        return globalSiteTagSb.ToString();
    }

    /// <summary>
    /// Builds an inline statement that fires a gtag event only when window.gtag exists, so it does
    /// nothing on pages where the loader was not rendered. Both arguments pass through Escape
    /// before being placed in single-quoted JavaScript strings.
    /// </summary>
    public string JSSendEvent(string eventName, string eventAction)
    {
        return $"if ((window.gtag || null) !== null) {{ gtag('event', '{eventName.Escape()}', '{eventAction.Escape()}'); }}";
    }
}
