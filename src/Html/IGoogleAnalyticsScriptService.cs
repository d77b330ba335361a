/*
 * Contract for analytics script text: a loading script per request and site owner, and an
 * event-sending snippet.
 */
using System;
using Microsoft.AspNetCore.Html;

namespace QuaraNo.Cms.Html
{
    public interface IGoogleAnalyticsScriptService
    {
        String RenderLoadScript(CmsRequestContext requestContext,SiteOwnerModel siteOwner);
        String JSSendEvent(String eventName, String eventAction);
    }
}
