/*
 * Razor helpers that turn Google Analytics script text into HtmlString output. Each helper
 * resolves IGoogleAnalyticsScriptService from the view's services and wraps its result without
 * encoding. GASendEventCall yields a guarded gtag event call. The three
 * GoogleAnalyticsTrackingCode overloads all end in RenderLoadScript; they differ only in whether
 * the request context and site owner come from the current request or from the caller.
 */
using QuaraNo.Cms.Html;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace QuaraNo.Cms.Html;

public static class GoogleAnalyticsExtensions
{
    public static HtmlString GASendEventCall(this IHtmlHelper htmlHelper, string eventName, string eventAction)
    {
        return new HtmlString(htmlHelper.GetService<IGoogleAnalyticsScriptService>().JSSendEvent(eventName, eventAction));
    }

    public static HtmlString GoogleAnalyticsTrackingCode(this IHtmlHelper htmlHelper)
    {
        CmsRequestContext requestContext = htmlHelper.RequestContext();
        SiteOwnerModel siteOwner = requestContext.SiteOwner();
        return new HtmlString(htmlHelper.GetService<IGoogleAnalyticsScriptService>().RenderLoadScript(requestContext, siteOwner));
    }

    public static HtmlString GoogleAnalyticsTrackingCode(this IHtmlHelper htmlHelper, SiteOwnerModel siteOwner)
    {
        CmsRequestContext requestContext = htmlHelper.RequestContext();
        return new HtmlString(htmlHelper.GetService<IGoogleAnalyticsScriptService>().RenderLoadScript(requestContext, siteOwner));
    }

    public static HtmlString GoogleAnalyticsTrackingCode(this IHtmlHelper htmlHelper, CmsRequestContext requestContext, SiteOwnerModel siteOwner)
    {
        return new HtmlString(htmlHelper.GetService<IGoogleAnalyticsScriptService>().RenderLoadScript(requestContext, siteOwner));
    }
}
