/*
 * Saves the visitor's cookie consent and checks it against the domain's privacy statement date.
 * Choices are written as an AcceptCookie session cookie under the key ac. The request's
 * CmsAcceptCookieModel is updated at the same time, so later code in the same request sees the
 * choice.
 */
using QuaraNo.Cms.Common;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace QuaraNo.Cms.Requests;

public class CmsAcceptCookieService : ICmsAcceptCookieService
{
    public const string CookieKey = "ac";

    [AcceptCookieSessionIdentifier(Key = CookieKey, PersistentTimeout = 365, Prefix = true)]
    public class AcceptCookie
    {
        [JsonProperty("v")]
        public int AcceptCookies { get; set; } = 1;
        [JsonProperty("A")]
        public int? DisableAnalytics { get; set; }
        [JsonProperty("S")]
        public int? DisableSocialMedia { get; set; }
        [JsonProperty("P")]
        public int? DatePrivacy { get; set; }
    }

    public CmsAcceptCookieService()
    {
    }

    public virtual bool AcceptCookieValid(CmsRequestContext requestContext, AcceptCookie acceptCookie)
    {
        int? datePrivacy = requestContext.Domain.DatePrivacyStatement?.ToDateStamp();
        // Consent is stale when the domain has a privacy statement date and the cookie has no
        // stamp or an older one. Without a statement date, any cookie is valid.
        if (datePrivacy != null && (acceptCookie.DatePrivacy == null || acceptCookie.DatePrivacy < datePrivacy)) return false;
        return true;
    }

    public virtual void SetAcceptCookiesCookie(CmsRequestContext requestContext, bool accepted, bool disableAnalytics, bool disableSocialMedia)
    {
        CmsAcceptCookieModel acceptCookieModel = requestContext.GetService<CmsAcceptCookieModel>();
        // The second argument is two letters, lowercase for a disabled category: social media off
        // and analytics on gives sA.
        requestContext
            .SessionCookie(new AcceptCookie
            {
                AcceptCookies = accepted ? 1 : 0,
                DisableSocialMedia = disableSocialMedia ? 1 : 0,
                DisableAnalytics = disableAnalytics ? 1 : 0,
                DatePrivacy = requestContext.Domain?.DatePrivacyStatement?.ToDateStamp(),
            }, $"{(disableSocialMedia ? 's' : 'S')}{(disableAnalytics ? 'a' : 'A')}");
        acceptCookieModel.Set = true;
        acceptCookieModel.HasAcceptCookie = accepted;
        acceptCookieModel.DisableAnalytics = disableAnalytics;
        acceptCookieModel.AllowSocialMedia = !disableSocialMedia;
    }
}
