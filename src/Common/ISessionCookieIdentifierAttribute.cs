/*
 * Describes the session cookie: its id, its HttpOnly and Secure flags for each request context,
 * whether it uses a prefix and JWT, and the CookieOptions used to write it.
 */
using Microsoft.AspNetCore.Http;

namespace QuaraNo.Cms.Common
{
    public interface ISessionCookieIdentifierAttribute
    {
        string GetCookieID(CmsRequestContext requestContext);

        bool UseHttpOnlyCookies(CmsRequestContext requestContext);

        bool UseSecureCookies(CmsRequestContext requestContext);

        bool Prefix { get; }

        bool UseJwt { get; }

        CookieOptions CreateOptions(CmsRequestContext requestContext);
    }
}
