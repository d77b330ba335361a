using QuaraNo.Cms.Entities;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Cookies.AcceptCookie
{
    /// <summary>
    /// Set and add to current cms accept cookie. If the cookie 
    /// is already set, the current settings is combined with
    /// the request settings.
    /// </summary>
    public interface ICmsAcceptCookieService
    {
        /// <summary>
        /// Reads the current consent from the request.
        /// </summary>
        CmsAcceptCookieModel GetCurrent(CmsRequestContext requestContext);

        /// <summary>
        /// Overrides current cms accept cookie. If the cookie 
        /// is already set, the current settings is combined with
        /// the request settings.
        /// </summary>
        /// <param name="model"></param>
        void SetAcceptCookiesCookie(CmsRequestContext requestContext, bool accepted, CookieSettingsModel model);

        /// <summary>
        /// These overloads pass the analytics and social media opt-outs as flags instead of a
        /// model.
        /// </summary>
        void SetAcceptCookiesCookie(CmsRequestContext requestContext, bool accepted, bool disableAnalytics, bool disableSocialMedia);

        /// <summary>
        /// additionalSettings adds extra consent keys next to the two flags.
        /// </summary>
        void SetAcceptCookiesCookie(CmsRequestContext requestContext, bool accepted, bool disableAnalytics, bool disableSocialMedia, List<string> additionalSettings);


        List<ICmsConfigureAcceptCookieSettings> GetAcceptCookieSettings(CmsRequestContext requestContext);

        /// <summary>
        /// Can be called outside a request, given a service provider.
        /// </summary>
        List<ICmsConfigureAcceptCookieSettings> GetAcceptCookieSettings(IServiceProvider services);
    }
}
