/*
 * Contract for reading a request's cookie-consent state and writing the consent cookie with its
 * three flags.
 */
using System;

namespace QuaraNo.Cms.Requests
{
    public interface ICmsAcceptCookieService
    {
        CmsAcceptCookieModel GetCurrent(CmsRequestContext requestContext);
        void SetAcceptCookiesCookie(CmsRequestContext requestContext, Boolean accepted, Boolean disableAnalytics, Boolean disableSocialMedia);
    }
}
