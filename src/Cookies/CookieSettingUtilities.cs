/*
 * Defines the cookie-consent input types and the controller shortcuts that record consent through
 * the accept-cookie service. SetCookieSettings accepts everything, with analytics and social media
 * enabled. SetCookiePreferences records acceptance with the model's choices, where a null choice
 * counts as not allowed.
 */
using QuaraNo.Cms.Resources;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QuaraNo.Cms.Cookies
{
    public class CookieAcceptItem
    {
        public string Info { get; set; }
        public string Settings { get; set; }
    }
    public static class CookieSettingsExtensions
    {

        public static void SetCookieSettings(this Controllers.CmsRequestContextControllerBase controller)
        {
            // The two false arguments are the disable flags, so analytics and social media are
            // both allowed.
            controller.RequestContext.GetService<AcceptCookie.ICmsAcceptCookieService>().SetAcceptCookiesCookie(controller.RequestContext, true, false, false);
        }
        public static void SetCookiePreferences(this Controllers.CmsRequestContextControllerBase controller, CookieSettingsModel model)
        {
            controller.RequestContext.GetService<AcceptCookie.ICmsAcceptCookieService>().SetAcceptCookiesCookie(controller.RequestContext, true, model);
        }
    }

    /// <summary>
    /// Bound from the consent form; the service treats each nullable flag as allowed only when it
    /// is true.
    /// </summary>
    public class CookieSettingsModel
    {
        public bool? Set { get; set; }

        [CmsMessages("cookie_setting_allow_analytics")]
        public bool? AllowAnalytics { get; set; }

        [CmsMessages("cookie_setting_allow_social_media")]
        public bool? AllowSocialMedia { get; set; }

        public List<string> AdditionalSettings { get; set; }
    }

}
