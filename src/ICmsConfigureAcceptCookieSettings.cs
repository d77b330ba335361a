/*
 * Returns cookie acceptance settings for a request, or null.
 */
using QuaraNo.Cms.Cookies;

namespace QuaraNo.Cms;

public interface ICmsConfigureAcceptCookieSettings
{
	CookieAcceptItem? AcceptCookieSettings(CmsRequestContext requestContext);
}
