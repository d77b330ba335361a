/*
 * Shortcuts from a request context to the CmsAcceptCookieModel service: each extension resolves
 * that service and returns either the model itself or one of its boolean flags.
 */
using QuaraNo.Cms.Cookies.AcceptCookie;

namespace QuaraNo.Cms.Requests
{

	public static class RequestContextAcceptCookieExtensions
	{
		public static bool HasAcceptCookie(this CmsRequestContext requestContext) => requestContext.GetService<CmsAcceptCookieModel>().HasAcceptCookie;
		public static CmsAcceptCookieModel CookieSettings(this CmsRequestContext requestContext) => requestContext.GetService<CmsAcceptCookieModel>();
		

		public static bool AllowSocialMedia(this CmsRequestContext requestContext) => requestContext.GetService<CmsAcceptCookieModel>().AllowSocialMedia;
		public static bool DisableAnalytics(this CmsRequestContext requestContext) => requestContext.GetService<CmsAcceptCookieModel>().DisableAnalytics;

	}
}
